using RALBEDOR.Showcase;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// BuildShowcase must run before WireShowcase, which reads this field's transform and would
    /// otherwise hit a null reference.
    /// </summary>
    static ShowcaseListManager showcaseScreen;

    /// <summary>The partner games' showcase screen with its list and box prefab, and the analytics debugger panel that a menu button opens.</summary>
    static partial void BuildShowcase()
    {
        showcaseScreen = Add<ShowcaseListManager>(Obj("ShowcaseScreen"));
        Add<Canvas>(showcaseScreen.gameObject);
        Use(showcaseScreen, "showcaseBoxPrefab", ShowcaseBoxPrefab());
        Get<Transform>(showcaseScreen, "listTransform").name = "List";
        // Hidden until opened.
        showcaseScreen.gameObject.SetActive(false);

        var debugger = Add<CydenexAnalyticsDebugger>(Obj("AnalyticsDebugger"));
        Add<Canvas>(debugger.gameObject);
        debugger.facebookId = "100000000000002";
        debugger.googleId = "debug.google.player";
        debugger.appleId = "debug.apple.player";
        debugger.itemID = 3;
        debugger.score = 1234;
        var buttons = new (string caption, UnityEngine.Events.UnityAction call)[]
        {
            ("Facebook connect", debugger.SendDummyFBData), ("Google connect", debugger.SendDummyGoogleData),
            ("Apple connect", debugger.SendDummyAppleData), ("Ad feedback", debugger.SendDummyAdFeedback),
            ("Item purchase", debugger.SendDummyItemPurchase), ("Item use", debugger.SendDummyItemUse),
            ("In-app purchase", debugger.SendDummyInAppPurchase), ("Gameplay", debugger.SendDummyGameplay),
            ("Score", debugger.SendDummyScore), ("Ranking", debugger.RetrieveRanking),
            ("Gameplay start", debugger.SendDummyGameplayStart), ("Gameplay result", debugger.SendDummyGameplayResult),
            ("Gameplay power-up", debugger.SendDummyGameplayPowerup), ("Gameplay enemy", debugger.SendDummyGameplayEnemy),
        };
        foreach (var button in buttons)
        {
            // Each button is named after its handler method, for example SendDummyFBData.
            var go = Obj(button.call.Method.Name, debugger.transform);
            Caption(go, button.caption);
            OnClick(go, button.call);
        }
        // Caption returns the label, a child of the button, so the click handler goes on its
        // parent.
        OnClick(Caption(Obj("btnClose", debugger.transform), "Close").transform.parent.gameObject, () => debugger.gameObject.SetActive(false));
        debugger.gameObject.SetActive(false);
        // Needs menu to exist already, because the button is created under its transform.
        OnClick(Caption(Obj("btnAnalyticsDebug", menu.transform), "Analytics debugger").transform.parent.gameObject, () => debugger.gameObject.SetActive(true));
    }

    /// <summary>The menu's showcase button (the first game's icon, or the default button) that opens the screen.</summary>
    static partial void WireShowcase()
    {
        var controller = Add<ShowcaseScreenController>(Obj("Showcase", menu.transform));
        Use(controller, "showcaseScreen", showcaseScreen.transform);
        var buttonParent = Get<Transform>(controller, "buttonParent");
        Add<Animator>(buttonParent.gameObject);
        foreach (var field in new[] { "defaultButton", "featuredIconButton" })
        {
            var button = Get<Button>(controller, field);
            // With worldPositionStays false the button keeps its local position and scale under
            // buttonParent instead of its world placement.
            button.transform.SetParent(buttonParent, false);
            Add<Image>(button.gameObject);
            Caption(button.gameObject, "More Games");
        }
    }

    /// <summary>One game of the list: icon, title, description and download button; the box itself is the expand button.</summary>
    static GameObject ShowcaseBoxPrefab()
    {
        var box = Engine.Prefab("ShowcaseBox", typeof(Image), typeof(Button), typeof(LayoutElement), typeof(ShowcaseBox));
        var layout = box.GetComponent<LayoutElement>();
        // A box never lays out below 150 units and asks for 400 when space allows.
        layout.minHeight = 150f;
        layout.preferredHeight = 400f;
        var component = box.GetComponent<ShowcaseBox>();
        Set(component, "featuredBG", Resources.Load<Sprite>("featuredBG"));
        Caption(Get<Button>(component, "downloadBtn").gameObject, "Download");
        return box;
    }
}
