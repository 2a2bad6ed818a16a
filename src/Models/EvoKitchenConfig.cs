/*
 * Connection settings: Server becomes the RestClient base URL, and Token becomes the Authorization
 * header value.
 */
namespace Clients.EvoKitchen.Models
{
    public class EvoKitchenConfig
    {
        public string Server { get; set; }
        public string Token { get; set; }
    }
}
