/*
 * Contract for sending a ping, implemented by PingClient.
 */
namespace Clients.EvoKitchen.Interfaces
{
    public interface IPingClient
    {
        void SendPing();
    }
}
