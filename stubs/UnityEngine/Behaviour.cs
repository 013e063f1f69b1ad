// Stand-in for the Unity engine: Behaviour, a component that can be enabled and disabled; turning a
// script on or off while its object is active runs its OnEnable or OnDisable.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour m && m.awoken && !m.destroyed && gameObject.activeInHierarchy)
                {
                    if (value) Engine.Wake(m);
                    else Engine.Disable(m);
                }
            }
        }
    }
}
