/*
 * Uploads menu data to the EvoKitchen server: categories and items each arrive as an already
 * serialized string and are sent with PUT to their own menu path. Both go through SafeExecute
 * typed to SettingsResponse with the argument 3. Its result is discarded, so callers get no
 * feedback, and exceptions are only logged.
 */
using Clients.EvoKitchen.Base;
using Clients.EvoKitchen.Models;
using Clients.General.Extensions;
using LazyCache;
using RestSharp;
using Serilog;
using System;

namespace Clients.EvoKitchen.Clients
{
    internal class NomenclatureClient : BaseClient
    {
        #region Uri Paths

        private const string UriPathApiCategories = @"api/v1/plugins/menu/categories";
        private const string UriPathApiItems = @"api/v1/plugins/menu/items";

        #endregion Uri Paths

        public NomenclatureClient(EvoKitchenConfig evoKitchenConfig, ILogger logger, IAppCache appCache = null) : base(evoKitchenConfig, logger, appCache)
        {
        }

        public void SendCategories(string categories)
        {
            try
            {
                // The string is passed to AddBody as it is, not wrapped in an object for
                // AddJsonBody, so the caller controls the exact payload. SendItems does the same
                // for items.
                var request = new RestRequest
                {
                    Resource = UriPathApiCategories,
                    Method = Method.Put,
                }
                .AddBody(categories);
                RestClient.SafeExecute<SettingsResponse>(request, Logger, 3);
            }
            catch (Exception e)
            {
                Logger.Error(e, e.Message);
            }
        }

        public void SendItems(string items)
        {
            try
            {
                var request = new RestRequest
                {
                    Resource = UriPathApiItems,
                    Method = Method.Put,
                }
                .AddBody(items);
                RestClient.SafeExecute<SettingsResponse>(request, Logger, 3);
            }
            catch (Exception e)
            {
                Logger.Error(e, e.Message);
            }
        }
    }
}
