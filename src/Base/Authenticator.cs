/*
 * Puts the configured token on requests made through the RestClient that BaseClient builds, since
 * RestSharp calls Authenticate before sending each request. A null client or request is left
 * untouched, and an exception while setting the header is logged, not rethrown.
 */
using Clients.EvoKitchen.Models;
using RestSharp;
using RestSharp.Authenticators;
using Serilog;
using System;
using System.Threading.Tasks;

namespace Clients.EvoKitchen.Base
{
    public class Authenticator : IAuthenticator
    {
        #region Private Fields

        private const string AuthHeaderName = "Authorization";
        private readonly ILogger _logger;
        private readonly EvoKitchenConfig _config;

        #endregion Private Fields

        public Authenticator(EvoKitchenConfig config, ILogger logger)
        {
            _logger = logger;
            _config = config;
        }

        public ValueTask Authenticate(RestClient client, RestRequest request)
        {
            if (client is null)
            {
                return default;
            }
            if (request is null)
            {
                return default;
            }

            try
            {
                // The token is the whole header value, with no scheme prefix, and it replaces any
                // Authorization header already on the request.
                request.AddOrUpdateHeader(AuthHeaderName, _config.Token);
                return default;
            }
            catch (Exception e)
            {
                _logger.Error(e, e.Message);
            }
            return default;
        }
    }
}
