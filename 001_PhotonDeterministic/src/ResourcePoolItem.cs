/*
 * Contract for pool items, exposing a single CleanUp method.
 */
namespace Photon.Deterministic
{
    public interface ResourcePoolItem
    {
        void CleanUp();
    }
}
