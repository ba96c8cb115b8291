// Stand-in for UnityEngine.EventSystems' BaseInputModule and StandaloneInputModule (engine; not the real library). State only.
namespace UnityEngine.EventSystems
{
    public abstract class BaseInputModule : MonoBehaviour { }

    public class StandaloneInputModule : BaseInputModule
    {
        public bool forceModuleActive;
    }
}
