/*
 * Clock contract covering desired tick, raw time readings, server-time correction, per-frame
 * updates and a log string.
 */
namespace Photon.Deterministic
{
    public interface IClockProvider
    {
        int DesiredTick();
        double RawTime();
        long RawTimeMilis();
        void ApplyCorrection(int serverTime);
        void Update(float deltaTime);
        string Log();
    }
}
