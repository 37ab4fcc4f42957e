/// <summary>
/// Shows or hides this object from the save-me and shop tutorial flags in the saved data whenever
/// it is enabled.
/// </summary>
public class TutorialGOEnabler : UnityEngine.MonoBehaviour {
    public TutorialGOEnabler() {}
    [UnityEngine.SerializeField]
    private bool enableDuringSaveMe;
    [UnityEngine.SerializeField]
    private bool enableDuringShop;
    void OnEnable() {
        if (this.enableDuringSaveMe) {
            if (ApplicationModel.SaveData.ShowSaveTutorial) {
                this.gameObject.SetActive(true);
            }
            else {
                this.gameObject.SetActive(false);
            }
        }
        // When both flags are set, the shop check runs last and decides; for example, with the
        // save tutorial on and the shop tutorial off, the object ends inactive.
        if (this.enableDuringShop) {
            if (ApplicationModel.SaveData.ShowShopTutorial) {
                this.gameObject.SetActive(true);
            }
            else {
                this.gameObject.SetActive(false);
            }
        }
    }
}
