/*
 * Handles the Escape key for this scene, and ignores it while the save data's shop tutorial flag
 * is set. Each press first checks that no active object tagged "Popup" exists, then that none of
 * the serialized popups is active. Only then does it act: during a running game it opens the pause
 * popup, and before the game starts it toggles the quit popup. A press while any popup is showing
 * only logs a message.
 */
using UnityEngine;

public class BackButtonManager : MonoBehaviour {

    [SerializeField]
    GameObject[] requiredPopups;
    [SerializeField]
    GameObject pausePopUp;
    [SerializeField]
    PlayerController controller;
    [SerializeField]
    GameObject quitPopup;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !ApplicationModel.SaveData.ShowShopTutorial)
        {
            if (PrefabPopupsAreClosed())
            {
                if(PopupsAreClosed())
                {
                    // controller.gameStarted chooses between pause and quit. During play, Escape
                    // never closes the pause popup; a second press only logs.
                    if (controller.gameStarted)
                    {
                        if (!pausePopUp.activeSelf)
                            pausePopUp.SetActive(true);
                        else
                            Debug.Log("The game is paused.");
                    }
                    else
                    {
                        if(quitPopup.activeSelf)
                            quitPopup.SetActive(false);
                        else
                            quitPopup.SetActive(true);
                    }
                }
                else
                    Debug.Log("There is a popup opened");
            }
            else
                Debug.Log("There is a prefab popup opened");
        }
    }
    private bool PopupsAreClosed()
    {
        // An empty array counts as all closed.
        for (int i = 0; i < requiredPopups.Length; i++)
        {
            if(requiredPopups[i].activeSelf)
               return false;
        }
        return true;
    }

    private bool PrefabPopupsAreClosed()
    {
        // FindWithTag returns only active objects, so an inactive tagged popup does not block the
        // key.
        if (GameObject.FindWithTag("Popup"))
            return false;
        else
            return true;
    }
}
