/*
 * Rate popup: yes records and saves the rated flag, opens googleStoreURL and hides the popup
 * child. No, or the Escape key, only hides the child.
 */
using UnityEngine;
using UnityEngine.UI;

public class RatePopup : MonoBehaviour {
    
    [SerializeField] private GameObject popChild;
    [SerializeField] private Button yesBtn;
    [SerializeField] private Button noBtn;

    [SerializeField]private string googleStoreURL;
    [SerializeField]private string appleStoreURL;
    [SerializeField]private string windowsStoreURL;
    
    void OnEnable() {
        GetComponent<Canvas>().worldCamera = Camera.main;
        yesBtn.onClick.AddListener(() => {
            OpenRateURL();
        });
        noBtn.onClick.AddListener(() => {
            DismissPopup();
        });
    }
    
    /// <summary>
    /// This method dismisses the popup
    /// </summary>
    private void DismissPopup() {
        popChild.SetActive(false);
    }
    
    private void OpenRateURL() {
        StartCoroutine(CydenexAnalytics.SendItemPurchase(9, 1));
        // The rated flag is saved before the app hands off to the store page.
        ApplicationModel.RalbedorData.GameRated = true;
        ApplicationModel.SaveRalbedorData();
        CydenexAnalytics.SendItemPurchase(9, 1);
        
        Application.OpenURL(googleStoreURL);
        DismissPopup();
    }
    
    void LateUpdate() {
        // Unity also reports the Android back button as Escape. Checking in LateUpdate runs after
        // the Update of other scripts in the same frame.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Debug.Log("Back Button pressed");
            DismissPopup();
        }
    }
}
