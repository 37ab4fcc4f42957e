/*
 * Quit confirmation popup: yes quits the application, and no hides the popup's child object.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitGamePopup : MonoBehaviour {
    
    [SerializeField] private GameObject popChild;
    [SerializeField] private Button yesBtn;
    [SerializeField] private Button noBtn;

    void OnEnable() {
        GetComponent<Canvas>().worldCamera = Camera.main;
        // Listeners are added on every enable and cleared in OnDisable, so repeated show and hide
        // cycles do not stack handlers.
        yesBtn.onClick.AddListener(() => {
           CloseGame(); 
        });
        noBtn.onClick.AddListener(() => {
            DismissPopup();
        });
    }

    void OnDisable() {
        yesBtn.onClick.RemoveAllListeners();
        noBtn.onClick.RemoveAllListeners();
    }
    
    /// <summary>
    /// This method dismisses the popup
    /// </summary>
    private void DismissPopup() {
        // Only the child is hidden, so this component stays enabled and keeps its listeners.
        popChild.SetActive(false);
    }
    
    private void CloseGame() {
        Debug.Log("Closing the game");

        Application.Quit();
    }
}
