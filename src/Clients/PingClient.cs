/*
 * Sends a bodiless PATCH to the plugins ping path and discards the response. Exceptions are logged
 * rather than rethrown, so SendPing reports nothing to its caller.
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
    public class PingClient : BaseClient, IPingClient
    {
        #region Uri Paths

        private const string UriPathApi = @"api/v1/plugins/ping";

        #endregion Uri Paths

        public PingClient(EvoKitchenConfig evoKitchenConfig, ILogger logger, IAppCache appCache = null) : base(evoKitchenConfig, logger, appCache)
        {
        }

        public void SendPing()
        {
            try
            {
                var request = new RestRequest
                {
                    Resource = UriPathApi,
                    Method = Method.Patch
                };
                // Only thrown exceptions are handled; the request's own outcome is not examined.
                RestClient.Execute(request, Logger);
            }
            catch (Exception e)
            {
                Logger.Error(e, e.Message);
            }
        }
    }
}
