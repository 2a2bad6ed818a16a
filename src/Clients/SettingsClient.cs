/*
 * Reads the plugin settings from the EvoKitchen server with a GET and returns the response with
 * its body deserialized into SettingsResponse.
 */
using Clients.EvoKitchen.Base;
using Clients.EvoKitchen.Interfaces;
using Clients.EvoKitchen.Models;
using Clients.General.Extensions;
using LazyCache;
using RestSharp;
using Serilog;
using System;

namespace Clients.EvoKitchen.Clients
{
    public class SettingsClient : BaseClient, ISettingsClient
    {
        #region Uri Paths

        private const string UriPathApi = @"api/v1/plugins/settings";

        #endregion Uri Paths

        public SettingsClient(EvoKitchenConfig evoKitchenConfig, ILogger logger, IAppCache appCache = null) : base(evoKitchenConfig, logger, appCache)
        {
        }

        /// <summary>
        /// Returns null if building or sending the request throws, so callers have to check both
        /// the response and its Data for null.
        /// </summary>
        public RestResponse<SettingsResponse> GetSettings()
        {
            try
            {
                var request = new RestRequest
                {
                    Resource = UriPathApi,
                    Method = Method.Get
                };
                return RestClient.Execute<SettingsResponse>(request, Logger);
            }
            catch (Exception e)
            {
                Logger.Error(e, e.Message);
            }
            return default;
        }
    }
}
