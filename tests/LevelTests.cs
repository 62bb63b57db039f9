/*
 * Tests what happens at the end of a level, each on a fresh scene from SceneTest: the victory
 * sequence, the life icons, the level-complete reveal and the warning's removal. Each test
 * advances simulated time with EngineLoop.Run in steps that end just before and just after an
 * expected moment. The split of each run therefore marks a timing the scripts must keep.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LevelTests : SceneTest
{
    [Fact]
    public void VictoryFliesTheShipOutThenShowsThePanelThenStopsTime()
    {
        var ui = Ui();
        var player = GameObject.FindWithTag("Player");
        ui.StartCoroutineforVictoryPanel();

        // At 6.9 s the ship still sits at the height of -3 that Ship() gives it. By 7.9 s it has
        // started to climb, is muted, and no panel copy exists yet.
        EngineLoop.Run(6.9f);
        Assert.Equal(-3f, player.transform.position.y);
        EngineLoop.Run(1);
        Assert.InRange(player.transform.position.y, -2f, 11f);
        Assert.True(player.GetComponent<AudioSource>().mute);
        Assert.Equal(0, Count("VictoryPanel"));

        // By 9.1 s the ship has reached 12 and one VictoryPanel copy exists. The prefab is kept
        // out of the scene, so only the copy is counted.
        EngineLoop.Run(1.2f);
        Assert.Equal(12f, player.transform.position.y);
        Assert.Equal(1, Count("VictoryPanel"));
        Assert.True(Singleton<BackButton>.instance.isPauseEnabled);
        Assert.Equal(1, PlayerPrefs.GetInt("rate counter"));
        // These static values were reset by the SceneTest constructor, so the victory itself must
        // set them.
        Assert.False(restart.pausego);
        Assert.Equal(1, playerenter.enemy);
        Assert.Equal(200, playerenter.score);
        Assert.False(ui.gameObject.activeSelf);
        // Time keeps running at 10.9 s and has stopped by 11.1 s.
        EngineLoop.Run(1.8f);
        Assert.Equal(1f, Time.timeScale);
        EngineLoop.Run(0.2f);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void LifeIconsHideAndShow()
    {
        var ui = Ui();
        ui.HidePlayerFirstLifeIcon();
        ui.HidePlayerSecondLifeIcon();
        // Showing the first icon must not bring back the second.
        Assert.False(ui.firstLifeIcon.activeSelf || ui.secondLifeIcon.activeSelf);
        ui.ShowPlayerFirstLifeIcon();
        Assert.True(ui.firstLifeIcon.activeSelf);
        Assert.False(ui.secondLifeIcon.activeSelf);
        ui.ShowPlayerSecondLifeIcon();
        Assert.True(ui.secondLifeIcon.activeSelf);
    }

    [Fact]
    public void LevelCompleteShowsChildrenAndReportsAfterTwoSeconds()
    {
        var levelComplete = Make("LevelComplete").AddComponent<enable>();
        levelComplete.child = new[] { Make("Stars"), Make("Next") };
        foreach (var child in levelComplete.child) child.SetActive(false);
        // Console output goes to a StringWriter so the log can be checked, and the finally block
        // restores it for later tests.
        var log = new StringWriter();
        var console = System.Console.Out;
        System.Console.SetOut(log);
        try
        {
            // At 1.9 s nothing is shown or logged. By 2.1 s both children are active, adcount is 1
            // and the log names LevelComplete.
            EngineLoop.Run(1.9f);
            Assert.False(levelComplete.child[0].activeSelf || levelComplete.child[1].activeSelf);
            Assert.Equal("", log.ToString());
            EngineLoop.Run(0.2f);
        }
        finally
        {
            System.Console.SetOut(console);
        }
        Assert.True(levelComplete.child[0].activeSelf && levelComplete.child[1].activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("adcount"));
        Assert.Contains("LevelComplete", log.ToString());
    }

    [Fact]
    public void WarningGoesAfterThreeAndAHalfSeconds()
    {
        var warning = Make("Warning");
        warning.AddComponent<destroywarning>();
        // The warning must be removed between 3.45 s and 3.55 s.
        EngineLoop.Run(3.45f);
        Assert.Contains(warning, EngineLoop.scene);
        EngineLoop.Run(0.1f);
        Assert.DoesNotContain(warning, EngineLoop.scene);
    }
}
