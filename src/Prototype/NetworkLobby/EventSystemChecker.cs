using UnityEngine;

namespace Prototype.NetworkLobby
{
	// This makes sure that an EventSystem is in your scene and creates one if not
    public class EventSystemChecker : MonoBehaviour
	{
		void Awake ()
		{
			// A UnityEngine.Object converts to false when none was found.
			if (FindObjectOfType<UnityEngine.EventSystems.EventSystem>() == false)
			{
				var go = new GameObject("EventSystem");
				go.AddComponent<UnityEngine.EventSystems.EventSystem>();
				var standalone = go.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
				// forceModuleActive keeps this module processing input even when it would
				// otherwise stay inactive.
				standalone.forceModuleActive = true;
			}
		}
    }
}
