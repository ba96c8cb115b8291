using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One letter of a new profile's four-letter name: a wheel over the digits and A-Z, so 10 is "A".
/// Up steps back through the list and down steps forward, both wrapping. The character-select
/// input shows it on a tk2d text with arrows and a highlight; the settings menu shows it on a UI
/// text through the *SettingsMenu / *Settings methods.
/// </summary>
public class LetterSelection : MonoBehaviour
{
    [SerializeField] string Letters = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

    [SerializeField] tk2dTextMesh letterText;
    [SerializeField] Text letterTextSettings;
    [SerializeField] GameObject arrows;
    [SerializeField] Color highlightColor = new Color(1.0f, 0.68235296f, 0f, 1.0f);

    int letter = 10;

    public string GetChar()
    {
        return Letters[letter].ToString();
    }

    public void SetLetter(int index)
    {
        letter = index;
        letterText.text = GetChar();
    }

    public void SetLetterSettingsMenu(int index)
    {
        letter = index;
        letterTextSettings.text = GetChar();
    }

    public void MoveSelectionUp()
    {
        SetLetter(Step(-1));
    }

    public void MoveSelectionDown()
    {
        SetLetter(Step(1));
    }

    public void MoveSelectionUpSettings()
    {
        SetLetterSettingsMenu(Step(-1));
    }

    public void MoveSelectionDownSettings()
    {
        SetLetterSettingsMenu(Step(1));
    }

    int Step(int direction)
    {
        return (letter + direction + Letters.Length) % Letters.Length;
    }

    public void ShowArrows()
    {
        arrows.SetActive(true);
    }

    public void HideArrows()
    {
        arrows.SetActive(false);
    }

    /// <summary>
    /// NewProfileInput's Reset highlights the first letter without showing its arrows, so the
    /// highlight shows them. The Back and Confirm buttons take the same messages and have none.
    /// </summary>
    void Highlight()
    {
        letterText.color = highlightColor;
        if (arrows)
            ShowArrows();
    }

    void Unhighlight()
    {
        letterText.color = Color.white;
        if (arrows)
            HideArrows();
    }
}
