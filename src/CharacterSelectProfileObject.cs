/*
 * One entry in the profile list. SelectProfile routes by profileIndex: -2 closes the list, -1
 * starts a new profile, and any other value selects the profile named by the label.
 */
using UnityEngine;
using TKFI;




public class CharacterSelectProfileObject : MonoBehaviour
{



    public tk2dTextMesh c_text;
    public SpriteRenderer bg;


    public ProfileInterface dad;
    public int profileIndex;



    void Start()
    {
    }


    void Update()
    {

    }
    public void SelectProfile()
    {
        if (profileIndex == -2)
            dad.HideProfiles();
        else if (profileIndex == -1)
            dad.StartNewProfile();
        else
            dad.SelectProfile(c_text.text);

    }

    public void SetText(string _text)
    {
        c_text.text = _text;
    }
}
