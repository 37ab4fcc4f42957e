using System.Linq;
using UnityEngine;
using Xunit;

public class AnalyticsTests
{
    [Fact]
    public void DebuggerButtonsReachTheServerAndTheRankingFillsRankDataList()
    {
        Game.Boot();
        var buttons = GameObject.Find("AnalyticsDebugger").GetComponentsInChildren<UnityEngine.UI.Button>();
        var printed = ShowcaseTests.Run(buttons.Select(b => "click AnalyticsDebugger/" + b.name).Concat(new[] { "wait 0.1" }).ToArray());

        foreach (var cid in new[] { "1", "2", "3", "4", "5", "6", "7", "8", "12", "13", "14", "g0", "g1", "g2", "g3" })
            Assert.Contains("[server] cid=" + cid + " ", printed);
        Assert.Contains("ufb=100000000000002", printed);
        Assert.Contains("sco=1234", printed);
        Assert.Equal(new[] { "Ana", "Bruno", "Carla", "Davi", "Eva" }, ApplicationModel.RalbedorData.RankDataList.Select(r => r.Username));
        Assert.Equal(5200, ApplicationModel.RalbedorData.RankDataList[0].Score);
    }
}
