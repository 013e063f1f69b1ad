/*
 * Read-only configuration contract giving sync, rollback and panic window sizes, input and update
 * rates, and switches for lag simulation, input offset, CRC checks and timing debug.
 */
namespace Photon.Deterministic
{
    public interface IDeterministicConfigCore
    {
        int SyncWindow { get; }

        int RollbackWindow { get; }

        int PanicWindow { get; }

        int FpsInput { get; }

        int FpsUpdate { get; }

        bool LagSimulation { get; }

        int LagSimulationWindow { get; }

        bool AllowInputOffset { get; }

        bool CheckCRC { get; }

        bool TimingDebug { get; }

        int TimingDebugWindow { get; }
    }
}
