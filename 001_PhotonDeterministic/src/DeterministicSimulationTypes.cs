/*
 * Declares types shared by the simulation: an event callback, input confirmation states, a
 * provider that returns bytes for a path, and byte codes that tag messages.
 */
namespace Photon.Deterministic
{
    public delegate void OnEventReceived(byte eventCode, object content);

    public enum InputStatus
    {
        None,
        Predicted,
        Pending,
        Verified
    }

    public delegate byte[] LutProvider(string path);

    public static class MessageTypes
    {
        /// <summary>
        /// Six consecutive codes, 194 through 199, distinguish the message kinds.
        /// </summary>
        public const byte TIME_CORRECTION_CODE = 194;
        public const byte TIMING_DEBUG_CODE = 195;
        public const byte SYNCED_GAME_START_CODE = 196;
        public const byte SIMULATION_CODE = 197;
        public const byte CHECKSUM_CODE = 198;
        public const byte SEND_CODE = 199;
    }
}
