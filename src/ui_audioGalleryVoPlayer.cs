/*
 * Steps through a serialized list of voice lines for one character and plays or stops the selected
 * FMOD event from a single toggle button. selectedEvent doubles as the playing flag: it is
 * non-null only between Play and cleanupAfterStop. Update polls its playback state, so a line that
 * ends by itself resets the button. Changing the selection, disabling or destroying the object
 * stops whatever is still playing.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;

using FMODUnity;
using FMOD;
using FMOD.Studio;

public class ui_audioGalleryVoPlayer : class_audiotools {
	[System.Serializable]
    public struct voGalleryItem
    {
        public string Name; //"Attack Lose"
        public ELDATO.voCharLine line;
        [FMODUnity.EventRef]
        public string fmodEvent;
    }

	public PlayerCharacter character;
	public int selectedIndex = 0;
	public FMOD.Studio.EventInstance selectedEvent;
	public voGalleryItem[] aLines = new voGalleryItem[0];

    public Text descText;
    public Text playButtonText;
    public Image buttonImage;
    public Sprite playSprite;
    public Sprite stopSprite;

	void Start ()
	{
		displayItem();
	}

	void Update()
	{
        FMOD.Studio.PLAYBACK_STATE state = new PLAYBACK_STATE();
        //If the instance exists...
        if (selectedEvent != null)
        {
            selectedEvent.getPlaybackState(out state);
            //...and has stopped, set it back to pressable
			if (state == FMOD.Studio.PLAYBACK_STATE.STOPPED)
			{
                // Releases and clears the handle, so later polls see null and do nothing until the
                // next Play.
                cleanupAfterStop();
            }
        }
    }

	public void displayItem()
	{
		if (selectedEvent != null)
		{
			Stop();
		}

		// Requires selectedIndex to lie inside aLines; Scroll keeps it there by wrapping.
		descText.text = aLines[selectedIndex].Name;
        playButtonText.text = "Play";
        buttonImage.sprite = playSprite;
	}

	public void PlayStopButton()
	{
        PLAYBACK_STATE state = new PLAYBACK_STATE();

        if (selectedEvent != null)
        {
            selectedEvent.getPlaybackState(out state);
            // A handle that exists but has already stopped is replaced by a fresh instance rather
            // than restarted.
            if (state == FMOD.Studio.PLAYBACK_STATE.STOPPED)
            {
            	Play();
            } else
            {
                Stop();
            }
        } else
        {
            Play();
        }
	}

	public void Play()
	{
        // Unlike fire-and-forget playback, the instance is not released here; cleanupAfterStop
        // releases it once playback ends or Stop is called.
        selectedEvent = createInstance(aLines[selectedIndex].fmodEvent);
        selectedEvent.start();
        selectedEvent.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(new Vector3(0, 0, 0)));
        
        playButtonText.text = "Stop";
        buttonImage.sprite = stopSprite;
	}

	public void Stop()
	{
		selectedEvent.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
		cleanupAfterStop();
	}

	public void cleanupAfterStop()
	{
        selectedEvent.release();
        selectedEvent = null;
        playButtonText.text = "Play";
        buttonImage.sprite = playSprite;  
	}

	/// <summary>
	/// In C# the remainder keeps the dividend's sign, so with three lines, stepping left from 0
	/// gives (0 - 1) % 3 = -1, which is then wrapped to 2; stepping right from 2 gives 3 % 3 = 0.
	/// </summary>
	public void Scroll(ScrollDirection _dir = ScrollDirection.left) 
	{
		//Scroll left
		if (_dir == ScrollDirection.left)
		{
			//Essentially "--" just modulo wrapped selected index
			//Selected index = (selected - 1) % the size of array
			selectedIndex = (selectedIndex -= 1) % aLines.Length;

			//If the selected index goes negative, then wrap manually.
			if (selectedIndex == -1)
			{
				selectedIndex = (aLines.Length - 1);
			}
		} 
		else if (_dir == ScrollDirection.right) //Scroll right
		{
			//Essentially "++", wraps when exceeding array size
			selectedIndex = (selectedIndex += 1) % aLines.Length;
		}

		// Stops any playing line, so audio never belongs to an item other than the one shown.
		displayItem();
	}

	public void scrollLeft()
	{
		Scroll(ScrollDirection.left);
	}

	public void scrollRight()
	{
		Scroll(ScrollDirection.right);
	}

	/// <summary>
	/// Shared by OnDisable and OnDestroy; it only calls Stop when a handle is held, since Stop uses
	/// selectedEvent without checking it.
	/// </summary>
	public void selfDestruct()
    {
        if (selectedEvent != null)
        {
            Stop();
        }
    }

	void OnDisable()
    {
        selfDestruct();
    }

    void OnDestroy()
    {
        selfDestruct();
    }
}
