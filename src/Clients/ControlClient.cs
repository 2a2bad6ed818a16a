/*
 * Controls the restaurant state on the EvoKitchen server: it pauses and boosts for a number of
 * minutes, undoes each, and reads the current status. Each method builds a RestRequest for a fixed
 * path under api/v1/plugins/restaurant, runs it through the Execute extension with the client's
 * logger, and returns the response. An exception while building or sending is logged, and the
 * method then returns null.
 */
using Clients.EvoKitchen.Base;
using Clients.EvoKitchen.Interfaces;
using Clients.EvoKitchen.Models;
using Clients.EvoKitchen.Models.Response;
using Clients.General.Extensions;
using LazyCache;
using RestSharp;
using Serilog;
using System;

namespace Clients.EvoKitchen.Clients
{
    public class ControlClient : BaseClient, IControlClient
    {
        #region Uri Paths

        /// <summary>
        /// These paths are relative to the configured BaseUrl; CheckConnection instead appends the
        /// status path to a server string given by the caller.
        /// </summary>
        private const string UriPathApiPause = @"api/v1/plugins/restaurant/pause";
        private const string UriPathApiResume = @"api/v1/plugins/restaurant/resume";
        private const string UriPathApiBoost = @"api/v1/plugins/restaurant/boost";
        private const string UriPathApiUnBoost = @"api/v1/plugins/restaurant/unboost";
        private const string UriPathApiStatus = @"api/v1/plugins/restaurant/status";

        #endregion Uri Paths

        public ControlClient(EvoKitchenConfig evoKitchenConfig, ILogger logger, IAppCache appCache = null) : base(evoKitchenConfig, logger, appCache)
        {
        }

        /// <summary>
        /// Sends a PATCH whose JSON body is {"duration": minutes}; Boost uses the same body shape
        /// on its own path.
        /// </summary>
        public RestResponse Pause(int minutes)
        {
            try
            {
                var request = new RestRequest
                {
                    Resource = UriPathApiPause,
                    Method = Method.Patch
                }
                .AddJsonBody(new { duration = minutes });
                return RestClient.Execute(request, Logger);
            }
            catch (Exception e)
            {
                Logger.Error(e, e.Message);
            }
            return default;
        }

        /// <summary>
        /// Resume and UnBoost send their PATCH without a body.
        /// </summary>
        public RestResponse Resume()
        {
            try
            {
                var request = new RestRequest
                {
                    Resource = UriPathApiResume,
                    Method = Method.Patch
                };
                return RestClient.Execute(request, Logger);
            }
            catch (Exception e)
            {
                Logger.Error(e, e.Message);
            }
            return default;
        }

        public RestResponse Boost(int minutes)
        {
            try
            {
                var request = new RestRequest
                {
                    Resource = UriPathApiBoost,
                    Method = Method.Patch
                }
                .AddJsonBody(new { duration = minutes });
                return RestClient.Execute(request, Logger);
            }
            catch (Exception e)
            {
                Logger.Error(e, e.Message);
            }
            return default;
        }

        public RestResponse UnBoost()
        {
            try
            {
                var request = new RestRequest
                {
                    Resource = UriPathApiUnBoost,
                    Method = Method.Patch
                };
                return RestClient.Execute(request, Logger);
            }
            catch (Exception e)
            {
                Logger.Error(e, e.Message);
            }
            return default;
        }

        /// <summary>
        /// The body is deserialized into StatusResponse. Because BaseClient turns
        /// ThrowOnDeserializationError off, a body that fails to parse does not throw here.
        /// </summary>
        public RestResponse<StatusResponse> GetStatus()
        {
            try
            {
                var request = new RestRequest
                {
                    Resource = UriPathApiStatus,
                    Method = Method.Get
                };
                return RestClient.Execute<StatusResponse>(request, Logger);
            }
            catch (Exception e)
            {
                Logger.Error(e, e.Message);
            }
            return default;
        }

        /// <summary>
        /// Targets the server passed in rather than the configured one. Trailing slashes are
        /// trimmed before the path is appended, so a server ending in one or more slashes still
        /// yields exactly one slash before api/v1. The resulting absolute URI is used as the
        /// resource, and the Authenticator still adds the configured token. A null server throws on
        /// TrimEnd, so the method returns null.
        /// </summary>
        public RestResponse<StatusResponse> CheckConnection(string server)
        {
            try
            {
                var request = new RestRequest
                {
                    // An invalid string throws here and the method returns null.
                    Resource = new Uri(server.TrimEnd('/') + "/" + UriPathApiStatus).AbsoluteUri,
                    Method = Method.Get
                };
                return RestClient.Execute<StatusResponse>(request, Logger);
            }
            catch (Exception e)
            {
                Logger.Error(e, e.Message);
            }
            return default;
        }
    }
}
