/*
 * Pins down the rules beneath the game's jobs: drawing on the EASY-1 board, the tip, DataManager's
 * parsing of level and stage files, and when a level unlocks. Board tests start from Easy1, which
 * opens EASY-1 and hands the scene to the test to dispose. The DataManager tests call Initialized
 * before reading anything.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: the board's drawing rules and the tip (MapManager, on EASY-1:
/// lines 0 3 6 / 1 2 5 4 / 7 8 on a 3 x 3 grid), DataManager's parsing and the unlock rules.
/// </summary>
public class RuleTests
{

    private static TestScene Easy1()
    {
        TestScene scene = new TestScene();
        scene.Run("click EASY", "click 1");
        return scene;
    }

    [Fact]
    public void EmptyTilesAndTilesNotLinkedToTheHeadAreNotDrawn()
    {
        using (TestScene scene = Easy1())
        {
            scene.Run("touch 4", "touch 3", "release");
            Assert.Equal(string.Empty, scene.Tile("3"));
            Assert.Equal(string.Empty, scene.Tile("4"));

            scene.Run("touch 0", "touch 4", "touch 3");
            Assert.Equal(string.Empty, scene.Tile("4"));
            Assert.Equal("line 0 #F64851FF count 1", scene.Tile("3"));
        }
    }

    [Fact]
    public void ALineNeverTakesAnotherLinesTileNorGrowsPastItsCount()
    {
        using (TestScene scene = Easy1())
        {
            scene.Run("touch 0", "touch 1", "release");
            Assert.Equal("line 0 #F64851FF count 2", scene.Tile("0"));
            Assert.Equal("line 1 #2F9BFFFF count 3", scene.Tile("1"));

            scene.Run("touch 7", "touch 8", "touch 5", "release");
            Assert.Equal("line 2 #FFC400FF count 0", scene.Tile("8"));
            Assert.Equal(string.Empty, scene.Tile("5"));
        }
    }

    [Fact]
    public void TouchingALineCutsItBackButNeverEmptiesItsStart()
    {
        using (TestScene scene = Easy1())
        {
            scene.Run("touch 0", "touch 3", "touch 6", "release", "touch 3", "release");
            Assert.Equal("line 0 #F64851FF count 1", scene.Tile("3"));
            Assert.Equal(string.Empty, scene.Tile("6"));

            scene.Run("touch 0", "release");
            Assert.Equal("line 0 #F64851FF count 2", scene.Tile("0"));
            Assert.Equal(string.Empty, scene.Tile("3"));
            Assert.Contains("played back RotationTileUp", scene.Show());
        }
    }

    [Fact]
    public void TipFreesTheTilesOfTheSolutionFromOtherLines()
    {
        using (TestScene scene = Easy1())
        {
            scene.Run("touch 1", "touch 4", "touch 3", "touch 6", "release", "click USE TIP");
            Assert.Equal("line 0 #F64851FF arrow Down", scene.Tile("3"));
            Assert.Equal("line 0 #F64851FF count 0", scene.Tile("6"));
            Assert.Equal("line 1 #2F9BFFFF count 2", scene.Tile("4"));
            Assert.DoesNotContain("StageClearPanel", scene.Show());

            // Line 0 now matches: the next tip draws line 1.
            scene.Run("click USE TIP");
            Assert.Equal("line 1 #2F9BFFFF arrow Left", scene.Tile("5"));
            Assert.Equal(string.Empty, scene.Tile("8"));
        }
    }

    [Fact]
    public void DataManagerReadsLevelsInNumberOrderUpToABlankLine()
    {
        using (TestScene scene = new TestScene())
        {
            File.WriteAllText(Path.Combine(scene.Data, "level.txt"), "3 C\n1 A B\nsingle\n2 B\n\n0 AFTER BLANK\n");
            DataManager data = new DataManager();
            data.Initialized();
            // Names are sorted by number, keep their spaces, skip the line with no number and stop
            // at the blank line.
            Assert.Equal(new List<string>() { "A B", "B", "C" }, data.levelNames);
            // EASY keeps its 3 stages though it is not in the list, and A B, with no stages in the
            // data, counts 0.
            Assert.Equal(3, data.GetStageCount("EASY"));
            Assert.Equal(0, data.GetStageCount("A B"));
        }
    }

    [Fact]
    public void DataManagerReadsAStagesGridTimerAndLines()
    {
        using (TestScene scene = new TestScene())
        {
            DataManager data = new DataManager();
            data.Initialized();
            // Index 1 is TIME ATTACK's second stage, a 4 x 4 grid of 16 tiles with a 60-second
            // timer.
            data.LoadStage("TIME ATTACK", 1);
            Assert.Equal(4, data.widthCount);
            Assert.Equal(4, data.heightCount);
            Assert.Equal(60f, data.timer);
            Assert.Equal(16, data.map.Count);
            Assert.Equal(new string[] { "5", "6", "10", "9" }, data.Lines[2]);
            // A line past the last reads as empty.
            Assert.Empty(data.GetLine(4));

            data.LoadStage("EASY", 1);
            // A stage without a timer line reads 0.
            Assert.Equal(0f, data.timer);
            Assert.Equal("0", data.map[5]);
        }
    }

    [Fact]
    public void ALevelOpensOnlyWhenThePreviousIsFullyCleared()
    {
        using (TestScene scene = new TestScene())
        {
            PlayerPrefs.SetInt("EASY_StageClearCount", 2);
            Host.Start("Game", null);
            Assert.Contains("Title \"EASY (2/3)\"", scene.Show());
            Assert.Contains("Title \"1 LINE STAGE (0/2)\"\n          Lock \"LOCKED\"", scene.Show());
        }
    }
}
