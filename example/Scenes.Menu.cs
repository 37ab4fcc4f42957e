using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Scene 1: the main menu and everything a visit to it, a run and the screens need.</summary>
    static void BuildMainMenu()
    {
        var menu = Add<MonicaJumpMainMenu>(Obj("MainMenu"));
        Get<GameObject>(menu, "ratePopup").SetActive(false);
    }
}
