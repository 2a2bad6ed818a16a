/*
 * Common base for the EvoKitchen clients. Its constructor builds one RestClient per instance from
 * EvoKitchenConfig, attaches the token Authenticator and switches serialization to
 * Newtonsoft.Json, so derived clients supply only relative resource paths.
 */
using Clients.EvoKitchen.Models;
using LazyCache;
using RestSharp;
using RestSharp.Serializers.NewtonsoftJson;
using Serilog;
using System;

namespace Clients.EvoKitchen.Base
{
    public abstract class BaseClient
    {
        public RestClient RestClient { get; set; }

        public EvoKitchenConfig EvoKitchenConfig { get; private set; }

        public ILogger Logger { get; private set; }

        public IAppCache AppCache { get; private set; }

        #region Constructor

        protected BaseClient(EvoKitchenConfig evoKitchenConfig, ILogger logger, IAppCache appCache = null)
        {
            EvoKitchenConfig = evoKitchenConfig;
            Logger = logger;
            // Without a supplied cache, each client gets its own new CachingService.
            AppCache = appCache ?? new CachingService();

            // This is a process-wide static setting, so constructing any client turns Nagle off
            // for the whole process.
            System.Net.ServicePointManager.UseNagleAlgorithm = false;
            // Twenty seconds gives a MaxTimeout of 20000 ms. A null or malformed Server makes the
            // Uri constructor throw here.
            var options = new RestClientOptions()
            {
                BaseUrl = new Uri(EvoKitchenConfig.Server),
                MaxTimeout = (int)TimeSpan.FromSeconds(20).TotalMilliseconds,
                FollowRedirects = true,
                MaxRedirects = 1,
                ThrowOnDeserializationError = false,
                Expect100Continue = true,
            };
            RestClient = new RestClient(options)
            {
                Authenticator = new Authenticator(evoKitchenConfig, Logger)
            };
            RestClient.UseNewtonsoftJson();
        }

        #endregion Constructor
    }
}
