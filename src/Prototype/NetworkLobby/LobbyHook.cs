using UnityEngine;
using UnityEngine.Networking;

namespace Prototype.NetworkLobby
{
	// This is a hook to let your own procedure that should be executed before and/or after non-lobby scene has 
	// been loaded.
	// You need to create a new hook from this class and plug in your own procedure inside new hook OnLobby***

	public abstract class LobbyHook : MonoBehaviour
	{
		/// <summary>
		/// Does nothing by default, so subclasses override it. Receives the manager, the lobby
		/// player and the game player for that player.
		/// </summary>
		public virtual void OnLobbyServerSceneLoadedForPlayer(UnityEngine.Networking.NetworkManager manager, GameObject lobbyPlayer, GameObject gamePlayer)
		{
		}
	}
}
