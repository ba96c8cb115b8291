using UnityEngine;
using UnityEngine.UI;

namespace Prototype.NetworkLobby
{
	// This panel is displayed before starting the game.
	public class LobbyCountdownPanel : MonoBehaviour
	{
        /// <summary>
        /// Text field only. The panel has no countdown logic of its own.
        /// </summary>
        public Text UIText;
	}
}
