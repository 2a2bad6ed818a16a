/*
 * Contract for reading plugin settings, implemented by SettingsClient, returning the typed
 * response.
 */
using Clients.EvoKitchen.Models;
using RestSharp;

namespace Clients.EvoKitchen.Interfaces
{
    public interface ISettingsClient
    {
        RestResponse<SettingsResponse> GetSettings();
    }
}
