/*
 * Network contract covering round-trip and server time, servicing, raising events to chosen
 * players, one event listener and the local player id.
 */
namespace Photon.Deterministic
{
    public interface ICommunicator
    {
        int RoundTripTime();
        double ServerTime();
        void Service();
        bool IsConnected { get; }
        void OpRaiseEvent(byte eventCode, object message, bool reliable, int[] toPlayers);
        void AddEventListener(OnEventReceived onEventReceived);
        void RemoveEventListener();
        byte LocalPLayerId();
    }
}
