/*
 * Adds select feedback to a UI Button. On select it moves to the top of its siblings, plays a
 * hover sound, fills its centre and grows to 1.05, and deselect reverses this. A parent can flag
 * one button as selected so that it takes focus in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

[RequireComponent(typeof(Button))]
[RequireComponent(typeof(Image))]
public class UIButton : MonoBehaviour, ISelectHandler, IDeselectHandler {
    [HideInInspector]
    public int buttonIndex;
    [HideInInspector]
    public bool selected;
    [HideInInspector]
    public MenuController parentController;

	RectTransform rt;
	Button button;
	Image img;

	public bool expanded;
    public TKFM.audioUI audio_hoverSF;
    
	[SerializeField]
	bool select_lerpScale = true;
	[SerializeField]
	bool select_fillCenter = true;

    void Reset() {
        audio_hoverSF = TKFM.audioUI.hover_1;
    }

	void Awake() {
		rt = GetComponent<RectTransform>();
		img = GetComponent<Image>();
		button = GetComponent<Button>();
		expanded = false; 
	}

	void Start () {
		// if necessary, set the selected on start
		if(selected) {
			// The flag is cleared after the one Select call, so it only applies at start.
			button.Select();
			selected = false;
		}
	}

	void RunBehavior () {
		GetComponent<Button>().onClick.Invoke();
	}

	public IEnumerator ChangeScale(float time, Vector2 newScale) {
		float elapsedTime = 0;

		while(elapsedTime < time) {
			// The lerp always starts from (1, 1), not from the current scale; for a 0.1 s change
			// toward 1.05, 0.05 s in gives 1.025.
			rt.localScale = Vector2.Lerp(Vector2.one, newScale, elapsedTime / time);

			elapsedTime += Time.fixedDeltaTime;
			yield return null;
		}
		rt.localScale = newScale;
	}

	public void OnSelect(BaseEventData eventData) {
        // The last sibling draws on top, so the enlarged button is not hidden under its
        // neighbours.
        transform.SetAsLastSibling();

        // play the hover sound
        expanded = true;
        if (FindObjectOfType<audio_UiManager>()) {
            FindObjectOfType<audio_UiManager>().playUI(audio_hoverSF);
        }

        if (select_fillCenter)
			img.fillCenter = true;

		if(select_lerpScale)
			StartCoroutine(ChangeScale(0.1f, new Vector2(1.05f, 1.05f)));
	}

	public void OnDeselect(BaseEventData data) {
        transform.SetAsFirstSibling();

		expanded = false;

		if(select_fillCenter)
			img.fillCenter = false;
		
		if(select_lerpScale)
			StartCoroutine(ChangeScale(0.1f, Vector2.one));
	}
}
