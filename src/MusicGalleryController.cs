/*
 * A jukebox page that steps through jukeboxInventory, showing each entry's title and image and
 * toggling its FMOD emitter with one play/stop button. Any change of entry stops the current track
 * and resets the button, and disabling or destroying the object does the same. Awake shows entry
 * 0, so the list must not be empty.
 */
using UnityEngine;
using FMODUnity;
using UnityEngine.Events;

public class MusicGalleryController : MonoBehaviour {

    [System.Serializable]
    public struct musicGalleryObject
    {
        public string name;
        public StudioEventEmitter audioEmitter;
        public Sprite AssociatedImage;
    }

    public int selectedIndex = 0;
    public StudioEventEmitter currentAudioEmitter;
    public UnityEngine.UI.Text trackTitle;
    public UnityEngine.UI.Image trackImage;
    public UnityEngine.UI.Text buttonText;
    public UnityEngine.UI.Image buttonImage;

    public Sprite playSprite;
    public Sprite stopSprite;

    public musicGalleryObject[] jukeboxInventory = new musicGalleryObject[0];

    // Use this for initialization
    public void Awake()
    {
        displayItem();
    }

	/// <summary>
	/// Needs currentAudioEmitter to be set, which displayItem does from Awake on.
	/// </summary>
	public void destructo() {
        currentAudioEmitter.Stop();
        buttonText.text = "Play";
        buttonImage.sprite = playSprite;
	}

    public void OnDisable()
    {
        destructo();
    }

    public void OnDestroy()
    {
        destructo();
    }

    public void displayItem()
    {
        if (currentAudioEmitter != null)
            currentAudioEmitter.Stop();
        buttonText.text = "Play";
        buttonImage.sprite = playSprite;
        currentAudioEmitter = jukeboxInventory[selectedIndex].audioEmitter;
        trackTitle.text = jukeboxInventory[selectedIndex].name;
        trackImage.sprite = jukeboxInventory[selectedIndex].AssociatedImage;
    }

    public void Scroll(UI.ScrollDirection _dir = UI.ScrollDirection.left)
    {
        if (_dir == UI.ScrollDirection.left)
        {
            // C# % keeps the sign, so stepping left from 0 gives -1, which is then turned into the
            // last index. With 3 entries, left from 0 gives 2 and right from 2 gives 3 % 3 = 0.
            selectedIndex = (--selectedIndex) % jukeboxInventory.Length;
            if (selectedIndex == -1)
                selectedIndex = jukeboxInventory.Length - 1;
        }
        else if (_dir == UI.ScrollDirection.right)
        {
            selectedIndex = (++selectedIndex) % jukeboxInventory.Length;
        }
        displayItem();
    }

    public void PlayPause()
    {
        if (currentAudioEmitter.IsPlaying())
        {
            currentAudioEmitter.Stop();
            buttonText.text = "Play";
            buttonImage.sprite = playSprite;
        }
        else if (!currentAudioEmitter.IsPlaying())
        {
            currentAudioEmitter.Play();
            buttonText.text = "Stop";
            buttonImage.sprite = stopSprite;
        }
    }

    public void scrollLeft()
    {
        Scroll(UI.ScrollDirection.left);
    }
    public void scrollRight()
    {
        Scroll(UI.ScrollDirection.right);
    }
}
