/*
 * Settings body returned by GetSettings; NomenclatureClient also names it as the response type for
 * SafeExecute.
 */
using Newtonsoft.Json;

namespace Clients.EvoKitchen.Models
{
    public class SettingsResponse
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("update_menu_enabled")]
        public bool UpdateMenuEnabled { get; set; }
    }
}
