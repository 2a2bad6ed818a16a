/*
 * Pushes a batch of order identifiers to the delivery upsert endpoint with a PATCH request,
 * logging any exception instead of rethrowing it.
 */
using Clients.EvoKitchen.Base;
using Clients.EvoKitchen.Models;
using Clients.EvoKitchen.Models.Params;
using Clients.General.Extensions;
using LazyCache;
using RestSharp;
using Serilog;
using System;

namespace Clients.EvoKitchen.Clients
{
    internal class OrdersClient : BaseClient
    {
        #region Uri Paths

        /// <summary>
        /// This is a batch endpoint: all identifiers from one call travel in a single request.
        /// </summary>
        private const string UriPathApi = @"api/v1/plugins/orders/delivery/upsert_batch";

        #endregion Uri Paths

        public OrdersClient(EvoKitchenConfig evoKitchenConfig, ILogger logger, IAppCache appCache = null) : base(evoKitchenConfig, logger, appCache)
        {
        }

        /// <summary>
        /// Sends the order identifiers as an OrdersParam JSON body; the response is discarded.
        /// </summary>
        public void SendOrders(string[] orders)
        {
            try
            {
                var request = new RestRequest
                {
                    Resource = UriPathApi,
                    Method = Method.Patch
                }
                .AddJsonBody(new OrdersParam { Orders = orders });
                // The response is discarded, so the caller learns nothing of the outcome.
                RestClient.Execute(request, Logger);
            }
            catch (Exception e)
            {
                Logger.Error(e, e.Message);
            }
        }
    }
}
