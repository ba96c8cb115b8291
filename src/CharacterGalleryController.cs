/*
 * Shows one entry of galleryArray at a time. Scroll moves selectedIndex left or right with
 * wrap-around, and the pick methods jump to a fixed index. Every path ends in displayMenu, which
 * activates only the chosen object.
 */
using UnityEngine;
using UI;

public class CharacterGalleryController : MonoBehaviour {

	public int selectedIndex = 0;
    public GameObject[] galleryArray = new GameObject[0];

    /// <summary>
    /// Activates only the entry equal to _exception and deactivates the rest; with the default
    /// null, every entry is hidden.
    /// </summary>
    public void displayMenu(GameObject _exception = null)
    {
        for (int i = 0; i < galleryArray.Length; i++)
        {
            galleryArray[i].SetActive(galleryArray[i] == _exception);
        }
    }

    public void Scroll(ScrollDirection _dir = ScrollDirection.left)
    {
        if (_dir == ScrollDirection.left)
        {
            // The C# remainder keeps the sign, so from 0 this gives -1, which is mapped to the
            // last index; e.g. with 8 entries, 0 goes to 7. An empty array makes the modulo throw
            // DivideByZeroException.
            selectedIndex = (selectedIndex - 1) % galleryArray.Length;
            if (selectedIndex == -1)
            {
                selectedIndex = galleryArray.Length - 1;
            }
        }
        else if (_dir == ScrollDirection.right)
        {
            // Right wraps through the modulo alone; e.g. 7 gives 8 % 8 = 0.
            selectedIndex = (selectedIndex + 1) % galleryArray.Length;
        }
        displayMenu(galleryArray[selectedIndex]);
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
	/// Each pick method sets a fixed index from 0 to 7, so galleryArray needs at least eight
	/// entries in that order.
	/// </summary>
	public void pickAce()
    {
        selectedIndex = 0;
        displayMenu(galleryArray[selectedIndex]);
    }
    public void pickCosmo()
    {
        selectedIndex = 1;
        displayMenu(galleryArray[selectedIndex]);
    }

    public void pickDriver()
    {
        selectedIndex = 2;
        displayMenu(galleryArray[selectedIndex]);
    }

    public void pickJiro()
    {
        selectedIndex = 3;
        displayMenu(galleryArray[selectedIndex]);
    }

    public void pickJudai()
    {
        selectedIndex = 4;
        displayMenu(galleryArray[selectedIndex]);
    }

    public void pickMiyuki()
    {
        selectedIndex = 5;
        displayMenu(galleryArray[selectedIndex]);
    }

    public void pickSaito()
    {
        selectedIndex = 6;
        displayMenu(galleryArray[selectedIndex]);
    }

    public void pickTachibana()
    {
        selectedIndex = 7;
        displayMenu(galleryArray[selectedIndex]);
    }
}
