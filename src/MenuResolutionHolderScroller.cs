/*
 * A left/right picker over the screen's supported resolutions that shows the chosen one as width X
 * height and passes it to the settings controller when pushed. Start finds the controller, fills
 * the list and shows the entry that matches the controller's current settings.
 */
using UnityEngine;

public class MenuResolutionHolderScroller : MonoBehaviour {

    public SettingsMenuController menuController;
    public UnityEngine.UI.Text ButtonText;
    public byte ButtonIndex;
    public Resolution[] containedResolutions = new Resolution[0];

	// Use this for initialization
	void Start () {
        menuController = FindObjectOfType<SettingsMenuController>();
        ButtonText = GetComponentInChildren<UnityEngine.UI.Text>();
        fillResolutionArray();
        updateButtonTextBox();
	}
	
    public void pushScreenResolution()
    {
        // Needs Start to have filled the list first.
        menuController.ManuallySetScreenRes(containedResolutions[ButtonIndex]);
    }

    void fillResolutionArray()
    {
        containedResolutions = Screen.resolutions;
        // Defaults to the last entry when no resolution matches the saved settings, and the loop
        // keeps the last match. The index is a byte, so positions above 255 wrap.
        ButtonIndex = (byte)(containedResolutions.Length - 1);

        for (int i = 0; i < containedResolutions.Length; i++)
        {
            if (containedResolutions[i].height == menuController.curSettings.resHeight && containedResolutions[i].width == menuController.curSettings.resWidth)
            {
                ButtonIndex = (byte)i;
            }
        }
    }

    public void GoLeft()
    {
        Scroll(UI.ScrollDirection.left);
    }
    
    public void GoRight()
    {
        Scroll(UI.ScrollDirection.right);
    }

    public void Scroll(UI.ScrollDirection _direction = UI.ScrollDirection.left)
    {
        // Stops at both ends instead of wrapping.
        if (_direction == UI.ScrollDirection.left && ButtonIndex > 0)
        {
            ButtonIndex--;
        }
        else if (_direction == UI.ScrollDirection.right && ButtonIndex < containedResolutions.Length - 1)
        {
            ButtonIndex++;
        }
        updateButtonTextBox();
    }

    public string parseResIntoStr(Resolution _res)
    {
        return _res.width + " X " + _res.height;
    }

    public void updateButtonTextBox()
    {
        ButtonText.text = parseResIntoStr(containedResolutions[ButtonIndex]);
    }
}
