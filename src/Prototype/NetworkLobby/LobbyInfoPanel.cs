using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Prototype.NetworkLobby
{
	// A panel allowing the setup of messages in lobby (Error or whatever kind of message to be displayed).
	// This is an UI Panel with the info text and an OK button.
	public class LobbyInfoPanel : MonoBehaviour
	{
		public Text infoText;
		public Text buttonText;
		public Button singleButton;

		public void Display(string info, string buttonInfo, UnityEngine.Events.UnityAction buttonClbk)
		{
			infoText.text = info;
			buttonText.text = buttonInfo;
			// Clearing first stops callbacks from earlier Display calls piling up on the same
			// button.
			singleButton.onClick.RemoveAllListeners();
			if (buttonClbk != null)
			{
				singleButton.onClick.AddListener(buttonClbk);
			}
			// Added after the caller's callback, so that callback runs first and then the panel
			// hides. A null callback just closes it.
			singleButton.onClick.AddListener(() => {gameObject.SetActive(false); });
			gameObject.SetActive(true);
		}
	}
}
