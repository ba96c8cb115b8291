// Stand-in for UnityEngine.Networking's NetworkBehaviour and NetworkManager (engine; not the real library). Types only.
namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour { }

    public class NetworkManager : MonoBehaviour { }
}
