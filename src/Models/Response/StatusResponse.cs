/*
 * Restaurant status returned by GetStatus and CheckConnection; numeric fields absent from the JSON
 * stay 0.
 */
using Newtonsoft.Json;

namespace Clients.EvoKitchen.Models.Response
{
    public class StatusResponse
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("paused_for")]
        public int PausedFor { get; set; }

        [JsonProperty("boosted_for")]
        public int BoostedFor { get; set; }
    }
}
