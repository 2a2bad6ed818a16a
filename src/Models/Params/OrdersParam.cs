/*
 * Request body for OrdersClient, serializing the identifier array under "orders".
 */
using Newtonsoft.Json;

namespace Clients.EvoKitchen.Models.Params
{
    internal class OrdersParam
    {
        [JsonProperty("orders")]
        public string[] Orders { get; set; }
    }
}
