/*
 * Runs a full two-player race from the countdown to the result panel and checks the finishing
 * order, the stored place, faders, win music, podium and result text.
 */
using Data;
using Race;
using UnityEngine;
using Xunit;

public class RaceTest
{
    [Fact]
    public void TwoBatsRaceToTheFinishAndTheWinnerTakesThePodium()
    {
        // Player 2 starts behind and overtakes in the last second, after the last placement.
        var scene = Play.Race(2);
        // Player 2 brakes briefly at the start; player 1 later brakes for half a second, which
        // lets player 2 pass.
        Input.Set("Brake1", 1);
        Play.Seconds(.2f);
        Input.Set("Brake1", 0);
        Play.Seconds(17.52f);
        Input.Set("Brake0", 1);
        Play.Seconds(.5f);
        Input.Set("Brake0", 0);
        var printed = Play.Printed(() =>
        {
            // The 6000-step cap ends the loop even if the result panel never opens.
            for (int i = 0; i < 6000 && !scene.RaceUI.ResultPanel.activeSelf; i++) EngineLoop.Step();
        });

        var finished = scene.Manager.FinishedBats;
        Assert.Equal(2, finished.Count);
        Assert.Equal(2, finished[0].playerNum);
        Assert.Equal(1, PersistentDictionary.Instance.LifePlayerData[0].CurrentPlace);
        Assert.All(finished, b => Assert.Equal(Color.black, b.ScreenFader.GetComponent<UnityEngine.UI.Image>().color));
        Assert.Contains("[Music] plays Win (loop)", printed);
        Assert.True(scene.Podium.gameObject.activeSelf);
        Assert.Same(finished[0], scene.Podium.Winner);
        // The winner is moved along z to the podium's winner spot and gets the DABZ flag, while
        // the arena is hidden.
        Assert.Equal(scene.Podium.WinnerSpot.position.z, finished[0].transform.position.z);
        Assert.True(finished[0].GetComponent<Animator>().GetBool("DABZ"));
        Assert.False(scene.Manager.Arena.activeSelf);
        Assert.Equal("1. Player 2\n2. Player 1", scene.RaceUI.ResultText.text);
    }
}
