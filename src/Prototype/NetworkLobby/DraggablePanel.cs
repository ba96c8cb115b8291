using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Prototype.NetworkLobby
{
	// Lets a UI panel be dragged around
    public class DraggablePanel : MonoBehaviour, IDragHandler
    {
		public void OnDrag (PointerEventData eventData) {
			// Moves the panel by the pointer's movement since the last drag event.
			transform.Translate(eventData.delta);
		}
    }
}
