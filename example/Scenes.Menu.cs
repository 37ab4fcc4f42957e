using System.Linq;
using RALBEDOR.Translations;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static MonicaJumpMainMenu menu;

    /// <summary>The main menu canvas with its buttons, the screens manager, the rate and partner ad popups.</summary>
    static void BuildMenu()
    {
        var screens = Add<ScreensManager>(Obj("ScreensManager"));
        menu = Add<MonicaJumpMainMenu>(Obj("MainMenu"));
        Add<Canvas>(menu.gameObject);
        Set(menu, "screensManager", screens);
        screens.screens = new[] { menu.gameObject };
        Label(Get<Button>(menu, "btnPlay").gameObject, 0);
        Label(Get<Button>(menu, "btnSettings").gameObject, 1);

        var rate = Add<RatePopup>(Obj("RatePopup"));
        Add<Canvas>(rate.gameObject);
        Set(rate, "googleStoreURL", "market://details?id=com.cydenex.cebola");
        var rateChild = Get<GameObject>(rate, "popChild").transform;
        Caption(rateChild.gameObject, "Enjoying the game? Rate it!");
        Caption(Get<Button>(rate, "yesBtn").gameObject, "Yes").transform.parent.SetParent(rateChild, false);
        Caption(Get<Button>(rate, "noBtn").gameObject, "No").transform.parent.SetParent(rateChild, false);
        rateChild.gameObject.SetActive(false);
        Set(menu, "ratePopup", rateChild.gameObject);

        var partner = Add<PartnerAdPopup>(Obj("PartnerAdPopup"));
        Add<Canvas>(partner.gameObject);
        var partnerChild = Get<GameObject>(partner, "popChild");
        foreach (var field in new[] { "yesBtn", "noBtn", "adImage" })
            Get<Component>(partner, field).transform.SetParent(partnerChild.transform, false);
        partnerChild.SetActive(false);
        Set(menu, "partnerAdPopup", partner);
    }

    /// <summary>The menu's references to the player and the shop, built by their parts.</summary>
    static void WireMenu()
    {
        Set(menu, "playerContr", Resources.FindObjectsOfTypeAll<PlayerController>().FirstOrDefault());
        Set(menu, "shopManager", Resources.FindObjectsOfTypeAll<ShopScreenManager>().FirstOrDefault());
    }

    /// <summary>A fixed text under an object, as the scene's art holds it.</summary>
    static Text Caption(GameObject parent, string caption)
    {
        var text = Add<Text>(Obj("Text", parent.transform));
        text.text = caption;
        return text;
    }

    /// <summary>A translated label (a Text with ResourceText) under a button or panel.</summary>
    static Text Label(GameObject parent, int id)
    {
        var label = Obj("Text", parent.transform);
        var text = Add<Text>(label);
        Set(Add<ResourceText>(label), "id", id);
        return text;
    }
}
