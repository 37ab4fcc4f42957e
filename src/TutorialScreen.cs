/*
 * A three-page tutorial that slides horizontally on taps. Enabling it resets the position and
 * counter, subscribes to both tap gestures and hides Back; disabling it unsubscribes. Next moves
 * the panel 5 units left and, on the last page, opens the main menu instead; Back moves it right
 * and hides itself on the first page.
 */
using UnityEngine;

using TouchScript.Gestures;

public class TutorialScreen : MonoBehaviour
{
    [SerializeField]
    private TapGesture btnNext;
    [SerializeField]
    private TapGesture btnBack;

    private int pageCounter;
    private Vector3 initialPos;

    [SerializeField]
    private ScreensManager screenManager;

    void Awake()
    {
        // Captured once, so every enable returns the panel to the first page.
        initialPos = transform.position;
    }

    void OnEnable()
    {
        transform.position = initialPos;
        btnNext.Tapped += nextTapped;
        btnBack.Tapped += backTapped;
        btnBack.gameObject.SetActive(false);

        pageCounter = 0;
    }

    void OnDisable()
    {
        btnNext.Tapped -= nextTapped;
        btnBack.Tapped -= backTapped;
    }

    private void nextTapped(object sender, System.EventArgs e)
    {
        // Example: at counts 0 and 1 the panel slides; at 2 it opens MainMenu, and the counter
        // still increments to 3.
        if (pageCounter < 2)
        {
            var position = transform.position;
            position.x -= 5;
            transform.position = position;
            if (!btnBack.gameObject.activeSelf)
            {
                btnBack.gameObject.SetActive(true);
            }
        }
        else
        {
            screenManager.Open(ScreensManager.Screens.MainMenu);
        }

        pageCounter++;
    }

    private void backTapped(object sender, System.EventArgs e)
    {
        pageCounter--;
        print(pageCounter);

        var position = transform.position;
        position.x += 5;
        transform.position = position;

        // A count below 1 means the first page, where Back has nowhere to go.
        if (pageCounter < 1)
        {
            btnBack.gameObject.SetActive(false);
        }
    }
}
