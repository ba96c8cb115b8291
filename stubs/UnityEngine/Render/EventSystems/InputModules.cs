// Stand-in for UnityEngine.EventSystems' StandaloneInputModule (engine; not the real library). State only.
namespace UnityEngine.EventSystems
{
    public class StandaloneInputModule : MonoBehaviour
    {
        public bool forceModuleActive;
    }
}
