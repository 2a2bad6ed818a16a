/*
 * Contract for the restaurant control operations implemented by ControlClient; each operation
 * returns the raw RestResponse.
 */
using Clients.EvoKitchen.Models.Response;
using RestSharp;

namespace Clients.EvoKitchen.Interfaces
{
    public interface IControlClient
    {
        RestResponse Boost(int minutes);

        RestResponse Pause(int minutes);

        RestResponse Resume();

        RestResponse UnBoost();

        RestResponse<StatusResponse> GetStatus();

        RestResponse<StatusResponse> CheckConnection(string server);
    }
}
