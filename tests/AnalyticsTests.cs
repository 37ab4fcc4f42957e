/*
 * Drives the game through its command interface and checks the lines that analytics requests
 * print. The first test boots, opens the analytics debugger from the main menu, clicks every
 * button on it except btnClose and waits. It expects a server line for each listed cid, two field
 * values, and a five-entry ranking in RankDataList. The second test plays a seeded run to the
 * results screen and checks that the gameplay requests appear in the listed order, carrying the
 * run's height and coins.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AnalyticsTests
{
    [Fact]
    public void DebuggerButtonsReachTheServerAndTheRankingFillsRankDataList()
    {
        Game.Boot();
        Commands.Run("click MainMenu/btnAnalyticsDebug");
        // Each button found here becomes one click command, and the trailing wait 0.1 gives the
        // answers time to print before Run returns the collected text.
        var buttons = GameObject.Find("AnalyticsDebugger").GetComponentsInChildren<UnityEngine.UI.Button>().Where(b => b.name != "btnClose");
        var printed = ShowcaseTests.Run(buttons.Select(b => "click AnalyticsDebugger/" + b.name).Concat(new[] { "wait 0.1" }).ToArray());

        foreach (var cid in new[] { "1", "2", "3", "4", "5", "6", "7", "8", "12", "13", "14", "g0", "g1", "g2", "g3" })
            Assert.Contains("[server] cid=" + cid + " ", printed);
        Assert.Contains("ufb=100000000000002", printed);
        Assert.Contains("sco=1234", printed);
        Assert.Equal(new[] { "Ana", "Bruno", "Carla", "Davi", "Eva" }, ApplicationModel.RalbedorData.RankDataList.Select(r => r.Username));
        Assert.Equal(5200, ApplicationModel.RalbedorData.RankDataList[0].Score);
    }

    [Fact]
    public void ARunSendsItsGameplayRequestsWithItsValuesAtGameOver()
    {
        var printed = ShowcaseTests.Printed(() =>
        {
            // Power-up 11 is the only pool entry, and the save tutorial and bunnies are turned
            // off, so the enemy hit leads straight to the results screen.
            Run.Start(save => { Run.Pool(11, 0); save.ShowSaveTutorial = false; save.CurrentBunnies = 0; });
            Commands.Run("wait 1");
            Run.Meet('?', "Shield");
            Commands.Run("wait 0.02");
            Run.Meet('S', "Enemy");
            Assert.True(Run.Until(() => Scenes.Named("RESULTS SCREEN").activeSelf, 300f));
            Commands.Run("wait 0.2");
        });

        int height = Run.Gameplay.scoreHeight;
        var sent = new[] { "cid=12 gameplay", "cid=g0 gameplay start", "wbl=True", "cid=g2 gameplay power-up", "iid=3 inv=False",
            "sco=" + height + " eco=" + Run.Gameplay.CollectedCoins + " sav=0", "cid=13 score" };
        Assert.All(sent, s => Assert.Contains(s, printed));
        // Sorting the expected strings by where each first appears and comparing with the list
        // proves they were printed in this order.
        Assert.Equal(sent.OrderBy(s => printed.IndexOf(s)), sent);
        // Takes the last line holding cid=13, so the final score request must end with the run's
        // height.
        Assert.EndsWith("sco=" + height, printed.Split('\n').Last(l => l.Contains("cid=13")).Trim());
    }
}
