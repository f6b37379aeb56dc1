/*
 * Plays the Game scene through the commands a player would give and checks the printed scene, the
 * tile readouts and the PlayerPrefs the game stores. Progress, tip counts and the sound setting
 * live in PlayerPrefs, so Restart writes prefs and rebuilds the scene to see how a fresh start
 * reads them. Ads, sign-in and opened links are checked only by the lines they print. EASY1 holds
 * the solution of the first EASY stage, and TestScene.Draw turns it into touches and releases.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's jobs, through the Game scene as the host builds it.
/// </summary>
public class GameTests
{
    /// <summary>
    /// The solution of EASY-1 in Draw's format: each line traced from its first tile, with "|"
    /// releasing between lines.
    /// </summary>
    private const string EASY1 = "0 3 6|1 2 5 4|7 8";



    /// <summary>
    /// Prefs are written first so the restarted scene starts from them.
    /// </summary>
    private static void Restart(params (string key, int value)[] prefs)
    {
        foreach ((string key, int value) in prefs)
        {
            PlayerPrefs.SetInt(key, value);
        }
        Host.Start("Game", null);
    }

    [Fact]
    public void LevelListShowsProgressAndLocks()
    {
        using (TestScene scene = new TestScene())
        {
            string show = scene.Show();
            Assert.Contains("[button]\n          LockPanel #3CC864FF\n          Title \"EASY (0/3)\"", show);
            // The second level stays disabled and LOCKED while EASY has fewer cleared stages than
            // its 3.
            Assert.Contains("[button, disabled]\n          LockPanel #2F9BFFFF\n          Title \"1 LINE STAGE (0/2)\"\n          Lock \"LOCKED\"", show);
            // The last level is always open.
            Assert.Contains("[button]\n          LockPanel #FFC400FF\n          Title \"TIME ATTACK (0/2)\"", show);

            // With EASY's count at its full 3 the second level opens, and its title is followed
            // straight by the next button, with no LOCKED label.
            Restart(("EASY_StageClearCount", 3));
            show = scene.Show();
            Assert.Contains("Title \"EASY (3/3)\"", show);
            Assert.Contains("[button]\n          LockPanel #2F9BFFFF\n          Title \"1 LINE STAGE (0/2)\"\n        SelectLevelBtn", show);
        }
    }

    [Fact]
    public void StageListOpensStagesUpToTheFirstUncleared()
    {
        using (TestScene scene = new TestScene())
        {
            PlayerPrefs.SetInt("EASY_StageClearCount", 1);
            scene.Run("click EASY");
            string show = scene.Show();
            Assert.Contains("TitleInfo \"EASY (1/3)\"", show);
            // With one stage cleared, stage 1 takes its own colour, stage 2 is the first uncleared
            // and stays open, and stage 3 is disabled.
            Assert.Contains("SelectStageBtn #FFC400FF [button]\n          Title \"1\"", show);
            Assert.Contains("SelectStageBtn #FFFFFFFF [button]\n          Title \"2\"", show);
            Assert.Contains("SelectStageBtn #FFFFFFFF [button, disabled]\n          Title \"3\"", show);
            Assert.DoesNotContain("MainPanel", show);
        }
    }

    [Fact]
    public void PlayDrawsBacksUpCutsAndResets()
    {
        using (TestScene scene = new TestScene())
        {
            scene.Run("click EASY", "click 1");
            Assert.Contains("StageTitle \"EASY-1\"", scene.Show());
            Assert.Equal("line 0 #F64851FF count 2", scene.Tile("0"));

            scene.Run("touch 0", "touch 3", "touch 6");
            // Inner tiles show an arrow toward the next tile, here from 3 down to 6, and the end
            // shows 0 left.
            Assert.Equal("line 0 #F64851FF arrow Down", scene.Tile("3"));
            Assert.Equal("line 0 #F64851FF count 0", scene.Tile("6"));

            // Moving back onto a tile of the line being drawn cuts it there: 6 is freed and 3 has
            // 1 left.
            scene.Run("touch 3");
            Assert.Equal("line 0 #F64851FF count 1", scene.Tile("3"));
            Assert.Equal(string.Empty, scene.Tile("6"));

            scene.Run("release", "touch 1", "touch 2", "touch 5", "release", "touch 2");
            Assert.Equal(string.Empty, scene.Tile("5"));
            Assert.Equal("line 1 #2F9BFFFF count 2", scene.Tile("2"));

            scene.Run("release", "click RESET");
            Assert.Equal("line 0 #F64851FF count 2", scene.Tile("0"));
            Assert.Equal("line 1 #2F9BFFFF count 3", scene.Tile("1"));
            Assert.Equal(string.Empty, scene.Tile("2"));
            Assert.Equal(string.Empty, scene.Tile("3"));

            // Lines beyond the tile's palette take a hue of their own.
            File.WriteAllText(Path.Combine(scene.Data, "Map", "EASY", "stage_1.txt"), "1 1 1 1 1 1 1 1 1\n1 1 1 1 1 1 1 1 1\n");
            File.WriteAllText(Path.Combine(scene.Data, "Line", "EASY", "stage_1.txt"), "0 9\n1 10\n2 11\n3 12\n4 13\n5 14\n6 15\n7 16\n8 17\n");
            scene.Run("click BACK", "click 1");
            Assert.Equal("line 8 #FFAA00FF count 1", scene.Tile("8"));
        }
    }

    [Fact]
    public void StageClearSavesProgressAndOpensTheNextStage()
    {
        using (TestScene scene = new TestScene())
        {
            scene.Run("click EASY", "click 1");
            scene.Run(TestScene.Draw(EASY1));
            Assert.Contains("StageClearPanel", scene.Show());
            Assert.Equal(1, PlayerPrefs.GetInt("EASY_StageClearCount", 0));
            // The next-stage button appears only after a wait; two seconds are enough.
            Assert.DoesNotContain("NEXT STAGE", scene.Show());

            scene.Run("wait 2");
            Assert.Contains("NextStageBtnText \"NEXT STAGE\"", scene.Show());
            scene.Run("click NEXT STAGE");
            Assert.Contains("StageTitle \"EASY-2\"", scene.Show());
            Assert.DoesNotContain("StageClearPanel", scene.Show());
        }
    }

    [Fact]
    public void LastStageOfTheFirstLevelReportsItsAchievementAndAsksForAReviewOnce()
    {
        using (TestScene scene = new TestScene())
        {
            // Two cleared stages open stage 3, the last of EASY, and two tips solve it.
            Restart(("EASY_StageClearCount", 2));
            string printed = scene.Run("click EASY", "click 3", "click USE TIP", "click USE TIP", "wait 2");
            Assert.Contains("Achievement YOUR_ACHIEVEMENT_ID_1: 100%", printed);
            Assert.Contains("LeaveReviewPanel", scene.Show());
            Assert.DoesNotContain("NEXT STAGE", scene.Show());

            Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", scene.Run("click LEAVE A REVIEW"));
            scene.Run("click GO TO MAIN", "click LATER");
            Assert.DoesNotContain("LeaveReviewPanel", scene.Show());

            // The first round spent two of the three starting tips, so the count is set back to 3
            // to solve the stage again.
            Restart(("Use Tip Count", 3));
            scene.Run("click EASY", "click 3", "click USE TIP", "click USE TIP", "wait 2");
            Assert.Contains("StageClearPanel", scene.Show());
            // A second clear of the same stage shows the usual panel and no LeaveReviewPanel.
            Assert.DoesNotContain("LeaveReviewPanel", scene.Show());
        }
    }

    [Fact]
    public void EveryFifthClearShowsAnInterstitial()
    {
        using (TestScene scene = new TestScene())
        {
            string printed = string.Empty;
            for (int i = 0; 5 > i; i++)
            {
                // This checks the previous round's output, so clears one to four print no
                // interstitial and only the fifth does.
                Assert.DoesNotContain("Vungle ad shown", printed);
                scene.Run("click EASY", "click 1");
                scene.Run(TestScene.Draw(EASY1));
                printed = scene.Run("wait 2", "click GO TO MAIN");
            }
            Assert.Contains("Vungle ad shown: DEFAULT-0000001", printed);
        }
    }

    [Fact]
    public void TimedStageRunsOutAndRetries()
    {
        using (TestScene scene = new TestScene())
        {
            scene.Run("click TIME ATTACK", "click 1");
            // TIME ATTACK-1 has a 30-second timer, shown as minutes and seconds.
            Assert.Contains("StageTimer \"00:30\"", scene.Show());
            Assert.Contains("Fill #00FF00FF", scene.Show());

            scene.Run("wait 20");
            // With 20 of 30 seconds gone about 10 are left, read as 9.9 or 10.0, and the fill has
            // changed colour.
            Assert.Matches("TimeSliderBar \\[slider (9.9|10.0)/30\\]", scene.Show());
            Assert.Contains("Fill #FF0000FF", scene.Show());
            Assert.DoesNotContain("TIME OVER", scene.Show());

            // The finger stays down on 0 and 1 while the last ten seconds run out.
            scene.Run("touch 0", "touch 1", "wait 11");
            Assert.Contains("Text \"TIME OVER\"", scene.Show());
            // Once time is over, touches no longer extend a line, so 2 stays empty even when
            // touched.
            Assert.Equal(string.Empty, scene.Tile("2"));
            scene.Run("touch 2");
            Assert.Equal(string.Empty, scene.Tile("2"));

            scene.Run("release", "click RETRY");
            Assert.DoesNotContain("TIME OVER", scene.Show());
            Assert.Contains("StageTimer \"00:30\"", scene.Show());
            Assert.Equal("line 0 #F64851FF count 4", scene.Tile("0"));

            scene.Run(TestScene.Draw("0 1 2 5 8|3 4 7 6"));
            // TIME ATTACK-2 is left to run out and retried, showing its own 60-second timer rather
            // than 30.
            scene.Run("wait 2", "click NEXT STAGE", "wait 61", "click RETRY");
            Assert.Contains("StageTitle \"TIME ATTACK-2\"\n    StageTimer \"01:00\"", scene.Show());
        }
    }

    [Fact]
    public void UntimedStageNeverRunsOut()
    {
        using (TestScene scene = new TestScene())
        {
            scene.Run("click EASY", "click 1", "wait 100");
            Assert.DoesNotContain("TimeSliderBar", scene.Show());
            Assert.DoesNotContain("TIME OVER", scene.Show());
        }
    }

    [Fact]
    public void UseTipSolvesOneLineAndCountsDownToNone()
    {
        using (TestScene scene = new TestScene())
        {
            Restart(("Use Tip Count", 1));
            scene.Run("click EASY", "click 1", "click USE TIP");
            Assert.Contains("UseTipCount \"0\"", scene.Show());
            Assert.Equal("line 0 #F64851FF count 0", scene.Tile("6"));
            Assert.Equal(string.Empty, scene.Tile("2"));

            // With no tips left the button does nothing, and the stored count stays 0.
            scene.Run("click USE TIP");
            Assert.Equal(string.Empty, scene.Tile("2"));
            Assert.Equal(0, PlayerPrefs.GetInt("Use Tip Count", 3));
        }
    }

    [Fact]
    public void GetTipWatchesARewardedAdForThreeUpToNinetyNine()
    {
        using (TestScene scene = new TestScene())
        {
            scene.Run("click EASY", "click 1");
            // The rewarded ad adds three tips to the starting three, making 6.
            Assert.Contains("Unity ad shown: rewardedVideo", scene.Run("click GET TIP"));
            string show = scene.Show();
            Assert.Contains("UseTipCount \"6\"", show);
            // The button is then disabled behind a cooldown showing just under 30 minutes.
            Assert.Contains("GetTip #FFFFFFFF [button, disabled]", show);
            Assert.Contains("Timer \"29:59\"", show);

            // 98 plus three would pass the cap, so the count stops at 99.
            Restart(("Use Tip Count", 98));
            // Clearing this pref after the restart lets GET TIP work again though it was disabled
            // above.
            PlayerPrefs.SetString("GTT", string.Empty);
            scene.Run("click EASY", "click 1", "click GET TIP");
            Assert.Contains("UseTipCount \"99\"", scene.Show());
        }
    }

    [Fact]
    public void BackAndEscapeLeadToTheQuitPrompt()
    {
        using (TestScene scene = new TestScene())
        {
            // Escape in play goes back to the stage list and clears the board.
            scene.Run("click EASY", "click 1", "key Escape");
            Assert.Contains("StageSelectPanel", scene.Show());
            Assert.DoesNotContain("MapManager\n  0", scene.Show());

            scene.Run("click BACK");
            Assert.Contains("MainPanel", scene.Show());
            scene.Run("key Escape");
            Assert.Contains("QuitGamePanel", scene.Show());
            scene.Run("click X");
            Assert.DoesNotContain("QuitGamePanel", scene.Show());

            Assert.Contains("OpenURL: https://play.google.com/store/apps/dev?id=", scene.Run("click MORE GAMES"));
            Assert.Contains("Quit", scene.Run("key Escape", "click O"));
            Assert.True(Engine.quit);
        }
    }

    [Fact]
    public void SoundToggleMutesAndIsRemembered()
    {
        using (TestScene scene = new TestScene())
        {
            Assert.Contains("Sound: BtnSound", scene.Run("click EASY"));
            scene.Run("click BACK", "click SOUND");
            Assert.DoesNotContain("Sound:", scene.Run("click EASY"));

            // A restart reads the stored setting: the toggle shows off and clicks stay silent.
            Host.Start("Game", null);
            Assert.Contains("[off]\n      Label \"SOUND\"", scene.Show());
            Assert.DoesNotContain("Sound:", scene.Run("click EASY"));
        }
    }

    [Fact]
    public void TrophyAndLeaderboardSignInFirst()
    {
        using (TestScene scene = new TestScene())
        {
            Assert.Contains("Signed in\nAchievements screen shown", scene.Run("click TROPHY"));
            // The exact output has no second sign-in line once the trophy click has signed in.
            Assert.Equal("Sound: BtnSound\nLeaderboard screen shown\n", scene.Run("click LEADERBOARD"));
        }
    }

    [Fact]
    public void BoostBannerIsLoadedShownAndOpensItsLink()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 2, 88, 0, 0, 0, 200 };
        File.WriteAllBytes(Path.Combine(folder, "banner.png"), png);
        // banner.txt names the image on its first line and the link on its second.
        File.WriteAllText(Path.Combine(folder, "banner.txt"), "file://" + folder + "/banner.png\nhttps://example.com/boost");
        using (TestScene scene = new TestScene("Game", "file://" + folder + "/banner.txt"))
        {
            scene.Run("wait 1", "click EASY");
            Assert.Contains("BoostBanner #FFFFFFFF [button]", scene.Show());
            Assert.Contains("OpenURL: https://example.com/boost", scene.Run("click BoostBanner"));
        }
        Directory.Delete(folder, true);
    }

    [Fact]
    public void AdBannerIsShownInPlayAndHiddenOnBack()
    {
        using (TestScene scene = new TestScene())
        {
            scene.Run("click EASY");
            // Opening a stage shows the ad banner, and going back hides it.
            Assert.Contains("Banner shown", scene.Run("click 1"));
            Assert.Contains("Banner hidden", scene.Run("click BACK"));
        }
    }
}
