/*
 * A selectable arrow beside a letter. When the EventSystem selects it, it steps the letter up or
 * down and then gives selection back to lastSelectable, so each move onto the arrow counts as one
 * step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class NewProfileInputArrowSelectable : MonoBehaviour, ISelectHandler {

    public LetterSelection letters;
    public bool pointUp;
    public GameObject lastSelectable;

    public void OnSelect(BaseEventData eventData)
    {
        if (pointUp)
            SelectUp();
        else
            SelectDown();

        StartCoroutine(delaySelect(0.05f));
    }

    public void SelectUp()
    {
        letters.MoveSelectionUpSettings();
    }

    public void SelectDown()
    {
        letters.MoveSelectionDownSettings();
    }

    IEnumerator delaySelect(float time)
    {
        // WaitForSeconds uses scaled time, so while Time.timeScale is 0 selection is not handed
        // back.
        yield return new WaitForSeconds(time);
        lastSelectable.GetComponent<UnityEngine.UI.Selectable>().Select();
    }
}
