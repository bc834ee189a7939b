using Race;
using UnityEngine;
using Xunit;

public class RaceTest
{
    [Fact]
    public void TwoBatsRaceToTheFinishAndTheWinnerTakesThePodium()
    {
        var scene = RaceScene.Build(2);
        var printed = Play.Printed(() =>
        {
            for (int i = 0; i < 6000 && !scene.RaceUI.ResultPanel.activeSelf; i++) EngineLoop.Step();
        });

        var finished = scene.Manager.FinishedBats;
        Assert.Equal(2, finished.Count);
        Assert.All(finished, b => Assert.Equal(Color.black, b.ScreenFader.GetComponent<UnityEngine.UI.Image>().color));
        Assert.Contains("[Music] plays Win (loop)", printed);
        Assert.True(scene.Podium.gameObject.activeSelf);
        Assert.Same(finished[0], scene.Podium.Winner);
        Assert.Equal(scene.Podium.WinnerSpot.position.z, finished[0].transform.position.z);
        Assert.True(finished[0].GetComponent<Animator>().GetBool("DABZ"));
        Assert.False(scene.Manager.Arena.activeSelf);
        Assert.Equal("1. Player " + finished[0].playerNum + "\n2. Player " + finished[1].playerNum, scene.RaceUI.ResultText.text);
    }
}
