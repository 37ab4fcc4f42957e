/// <summary>
/// Locks a button while the tutorial steps flagged for it are active, reading the tutorial flags
/// from the saved data each time the object is enabled. A locked button becomes non-interactable,
/// and during shop or character steps it is also retagged TutoButton. EndTutorial restores
/// interactivity and the remembered tag.
/// </summary>
public class TutorialButtonDisabler : UnityEngine.MonoBehaviour {
    public TutorialButtonDisabler() {}
    [UnityEngine.SerializeField]
    private bool disabledDuringSaveMe;
    [UnityEngine.SerializeField]
    private bool disabledDuringShop;
    [UnityEngine.SerializeField]
    private bool disabledDuringChar;
    [UnityEngine.SerializeField]
    private bool isIOTD;
    private string OldTag = "Untagged";
    void OnEnable() {
        UnityEngine.UI.Button button = this.GetComponent<UnityEngine.UI.Button>();
        // held records that the save-me step locked the button, so the shop or character steps
        // whose flag is off cannot unlock it. For example, with save-me locked, the shop tutorial
        // on and disabledDuringShop false, the button stays locked.
        bool held = false;
        if (this.disabledDuringSaveMe) {
            if (ApplicationModel.SaveData.ShowSaveTutorial) {
                button.interactable = false;
                held = true;
            }
            else {
                this.EndTutorial();
            }
        }
        if (ApplicationModel.SaveData.ShowShopTutorial) {
            if (this.disabledDuringShop) {
                button.interactable = false;
                this.OldTag = this.gameObject.tag;
                this.gameObject.tag = "TutoButton";
                held = true;
            }
            else if (!held) {
                this.EndTutorial();
            }
        }
        if (ApplicationModel.SaveData.ShowCharTutorial) {
            if (this.disabledDuringChar) {
                button.interactable = false;
                // Keeps the tag saved by the shop step rather than storing TutoButton as the old
                // tag.
                if (this.gameObject.tag != "TutoButton") {
                    this.OldTag = this.gameObject.tag;
                }
                this.gameObject.tag = "TutoButton";
            }
            else if (!held) {
                this.EndTutorial();
            }
        }
    }
    public void EndTutorial() {
        UnityEngine.UI.Button button = this.GetComponent<UnityEngine.UI.Button>();
        button.interactable = true;
        this.gameObject.tag = this.OldTag;
        // Runs the ClickSound's OnDisable and then its OnEnable.
        if (button.GetComponent<ClickSound>()) {
            button.GetComponent<ClickSound>().OnDisable();
            button.GetComponent<ClickSound>().OnEnable();
        }
        // A negative IOTD_ID keeps an IOTD button disabled even after the tutorial ends.
        if (this.isIOTD && ApplicationModel.RalbedorData.IOTD_ID < 0) {
            UnityEngine.Debug.Log("No Daily Sale.");
            button.interactable = false;
        }
    }
}
