/*
 * Adds click feedback to whichever Button, Toggle and EventTrigger sit on the same object. On
 * enable it hooks the sound to clicks or toggle changes, and adds pointer-down and pointer-up
 * entries to the trigger that shrink the control to 90% and restore it. On disable it unhooks the
 * same delegates. Scales are captured at enable time, so the control must be at rest then.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClickSound : MonoBehaviour {

    private Button btn = null;
    private Toggle tgl = null;
    private EventTrigger trig = null;
    /// <summary>
    /// Taken from the object's scale at enable; if both a Button and a Toggle are present, the
    /// Toggle's values are stored last.
    /// </summary>
    private Vector3 originalScale;
    private Vector3 pressedScale;
    private EventTrigger.Entry pointerDownEntry;
    private EventTrigger.Entry pointerUpEntry;

    public void OnEnable()
    {
        btn = GetComponent<Button>();
        // Scales are stored even for a control not yet interactable, which may become so later.
        if (btn != null) { 
            btn.onClick.AddListener(PlaySound);
            originalScale = btn.gameObject.transform.localScale;
            // Example: a local scale of (1,1,1) gives (0.9,0.9,0.9) while held.
            pressedScale = btn.gameObject.transform.localScale * 0.9f;
        }

        tgl = GetComponent<Toggle>();
        if (tgl != null)
        {
            tgl.onValueChanged .AddListener(PlaySoundToogle);
            originalScale = tgl.gameObject.transform.localScale;
            pressedScale = tgl.gameObject.transform.localScale * 0.9f;
        }
        
		trig = GetComponent<EventTrigger> ();
		if (trig != null) {
			
			pointerDownEntry = new EventTrigger.Entry();
            pointerDownEntry.eventID = EventTriggerType.PointerDown;
			pointerDownEntry.callback = new EventTrigger.TriggerEvent ();
			pointerDownEntry.callback.AddListener (PointerDown);
			// Adds pointer down and up entries every enable; OnDisable removes only these two.
			trig.triggers.Add (pointerDownEntry);
			
			pointerUpEntry = new EventTrigger.Entry();
                pointerUpEntry.eventID = EventTriggerType.PointerUp;
			pointerUpEntry.callback = new EventTrigger.TriggerEvent ();
                pointerUpEntry.callback.AddListener(PointerUp);
			trig.triggers.Add (pointerUpEntry);
		}
        
    }

    public void OnDisable()
    {
        // Components are looked up again rather than read from the fields, so removal targets
        // whatever is attached at disable time.
        btn = GetComponent<Button>();
        if (btn != null)
        {
            btn.onClick.RemoveListener(PlaySound);
        }

        tgl = GetComponent<Toggle>(); 
        if (tgl != null)
        {
            tgl.onValueChanged.RemoveListener(PlaySoundToogle);
        }

		trig = GetComponent<EventTrigger> ();
		if (trig != null) {
			// List removal works by reference, so these must be the same Entry objects created in
			// the latest OnEnable.
			trig.triggers.Remove(pointerDownEntry);
			trig.triggers.Remove(pointerUpEntry);
		}
        
    }

    void PlaySound()
    {
        // Sound index 7 is shared with the toggle handler, which ignores the new toggle state.
        Singleton<SfxManager>.Instance.Play(7);
    }

    void PlaySoundToogle(bool state)
    {
        Singleton<SfxManager>.Instance.Play(7);
    }
    

	/**
	 * This is used to add a press effect when the button is held down
	 */
	public void PointerDown(BaseEventData baseEvent){
		// Non-interactable controls keep their scale, so they give no press feedback.
		if (btn != null && btn.interactable) { 
            btn.gameObject.transform.localScale = pressedScale;
		}

        if (tgl != null && tgl.interactable)
        {
            tgl.gameObject.transform.localScale = pressedScale;
        }
	}

	/// <summary>
	/// Only interactable controls are restored, matching the check in PointerDown.
	/// </summary>
	public void PointerUp(BaseEventData baseEvent){
        if (btn != null && btn.interactable)
        {
            btn.gameObject.transform.localScale = originalScale;
        }

        if (tgl != null && tgl.interactable)
        {
            tgl.gameObject.transform.localScale = originalScale;
        }
	}
}
