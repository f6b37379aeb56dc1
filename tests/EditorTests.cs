/*
 * Drives the level editor through typed commands on a fresh copy of the game data. It checks both
 * the printed scene and the files the editor writes: level.txt and each level's Map and Line
 * folders. Each test owns its TestScene, so whatever it writes is deleted on dispose. The last two
 * tests call DataManager directly after Initialized to fix its editor rules. One test carries an
 * edited stage into the Game scene and plays it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The level editor's jobs, through the Develop scene as the host builds it, then DataManager's
/// editor rules.
/// </summary>
public class EditorTests
{
    private static string Read(TestScene scene, string path)
    {
        return File.ReadAllText(Path.Combine(scene.Data, path));
    }

    [Fact]
    public void LevelListShowsStageCountsAndAddsALevel()
    {
        using (TestScene scene = new TestScene("Develop"))
        {
            Assert.Contains("Title \"EASY (3)\"", scene.Show());
            Assert.Contains("Title \"TIME ATTACK (2)\"", scene.Show());

            scene.Run("click ADD LEVEL", "type LevelNameField NEW ONE", "click OK");
            Assert.Contains("Title \"NEW ONE (0)\"", scene.Show());
            // The new level is appended under the next number, 4, and the shipped entries keep
            // their numbers and order.
            Assert.Equal("1 EASY\n2 1 LINE STAGE\n3 TIME ATTACK\n4 NEW ONE\n", Read(scene, "level.txt"));
            Assert.True(Directory.Exists(Path.Combine(scene.Data, "Map", "NEW ONE")));
            Assert.True(Directory.Exists(Path.Combine(scene.Data, "Line", "NEW ONE")));

            // OK leaves the popup listed; only CANCEL takes it away.
            Assert.Contains("PopupAddLevel", scene.Show());
            scene.Run("click CANCEL");
            Assert.DoesNotContain("PopupAddLevel", scene.Show());
        }
    }

    [Fact]
    public void RemoveLevelDeletesTheCheckedLevels()
    {
        using (TestScene scene = new TestScene("Develop"))
        {
            // Check boxes count rows from 1, so #1 and #3 pick EASY and TIME ATTACK and spare the
            // middle level.
            scene.Run("click CheckBox #1", "click CheckBox #3", "click REMOVE LEVEL");
            Assert.DoesNotContain("EASY", scene.Show());
            Assert.Contains("Title \"1 LINE STAGE (2)\"", scene.Show());
            // The level left keeps its number 2: removal does not renumber level.txt.
            Assert.Equal("2 1 LINE STAGE\n", Read(scene, "level.txt"));
            Assert.False(Directory.Exists(Path.Combine(scene.Data, "Map", "EASY")));
            Assert.False(Directory.Exists(Path.Combine(scene.Data, "Line", "TIME ATTACK")));
        }
    }

    [Fact]
    public void StageListShowsFiveARowAndAddsABlankStage()
    {
        using (TestScene scene = new TestScene("Develop"))
        {
            scene.Run("click EASY");
            Assert.Contains("StageListTitle \"EASY\"", scene.Show());
            Assert.DoesNotContain("Title \"4\"", scene.Show());

            scene.Run("click ADD STAGE", "click ADD STAGE", "click ADD STAGE");
            Assert.Contains("Title \"6\"", scene.Show());
            // Three additions take EASY from 3 to 6 stages; a new stage is a 5 x 5 grid of zeros
            // with an empty line file.
            Assert.Equal(string.Concat(Enumerable.Repeat("0 0 0 0 0\n", 5)), Read(scene, "Map/EASY/stage_6.txt"));
            Assert.Equal(string.Empty, Read(scene, "Line/EASY/stage_6.txt"));
            List<Vector2> at = Engine.Behaviours(null).OfType<DevelopSelectStageBtn>().Select((DevelopSelectStageBtn b) => b.position).ToList();
            // Five buttons fit a row, 180 apart: the fifth, index 4, sits at x = 4 x 180 = 720,
            // and the sixth wraps to x = 0 one row, 180, lower.
            Assert.Equal(new Vector2(720f, 0f), at[4]);
            Assert.Equal(new Vector2(0f, -180f), at[5]);

            scene.Run("click BACK");
            Assert.Contains("Title \"EASY (6)\"", scene.Show());
        }
    }

    [Fact]
    public void RemoveStageRenumbersTheStagesLeft()
    {
        using (TestScene scene = new TestScene("Develop"))
        {
            string map3 = Read(scene, "Map/EASY/stage_3.txt");
            string line3 = Read(scene, "Line/EASY/stage_3.txt");
            scene.Run("click EASY", "click CheckBox #1", "click CheckBox #2", "click REMOVE STAGE");
            Assert.Contains("Title \"1\"", scene.Show());
            Assert.DoesNotContain("Title \"2\"", scene.Show());
            // Removing stages 1 and 2 shifts the old stage 3 down to stage_1 with its content
            // unchanged, and no other file stays behind.
            Assert.Equal(map3, Read(scene, "Map/EASY/stage_1.txt"));
            Assert.Equal(line3, Read(scene, "Line/EASY/stage_1.txt"));
            Assert.Single(Directory.GetFiles(Path.Combine(scene.Data, "Map", "EASY")));
            Assert.Single(Directory.GetFiles(Path.Combine(scene.Data, "Line", "EASY")));
        }
    }

    [Fact]
    public void EditedStageIsSavedAndPlayedInTheGame()
    {
        using (TestScene scene = new TestScene("Develop"))
        {
            scene.Run("click EASY", "click 1");
            Assert.Contains("StageTitle \"EASY-1\"", scene.Show());
            Assert.Contains("WidthSliceCountField [field \"3\"]", scene.Show());
            // The editor shows a line's length on its first tile: tiles 7 and 8 form one line, so
            // 2.
            Assert.Contains("  7 #FFFFFFFF\n    Line #0000FFFF\n      Count \"2\"\n  8 #FFFFFFFF\n    Line #0000FFFF\n", scene.Show());

            // A new size blanks the stage, with the time field's timer.
            scene.Run("type TimeField 30", "type WidthSliceCountField 2", "type HeightSliceCountField 2");
            // The new size rewrites the stage file at once, before any SAVE, as a 2 x 2 grid of
            // zeros plus the timer typed first.
            Assert.Equal("0 0\n0 0\nTimer 30\n", Read(scene, "Map/EASY/stage_1.txt"));
            Assert.DoesNotContain("  4 ", scene.Show());
            Assert.DoesNotContain("Line #", scene.Show());
            Assert.Contains("CurrSelectLineIndexText \"0 / 0\"", scene.Show());

            // 3 is not linked to 0; tapping a line's last tile takes it off.
            scene.Run("click ADD LINE", "touch 0", "release", "touch 3", "release", "touch 2", "release");
            // Tile 2 already belongs to the first line and is refused; the three taps on 3 add it,
            // take it off and add it again, so the second line is 1 3.
            scene.Run("click ADD LINE", "touch 2", "release", "touch 1", "release", "touch 3", "release", "touch 3", "release", "touch 3", "release");
            scene.Run("click ADD LINE", "click REMOVE LINE");
            Assert.Contains("CurrSelectLineIndexText \"2 / 2\"", scene.Show());
            Assert.Contains("  0 #FFFFFFFF\n    Line #FF0000FF\n      Count \"2\"\n  1 #FFFFFFFF\n    Line #00FFFFFF\n      Count \"2\"\n  2 #FFFFFFFF\n    Line #FF0000FF\n  3", scene.Show());

            // After the two clicks the first line is selected, and touching its last tile, 2,
            // takes it off; touching 2 again below puts it back before saving.
            scene.Run("click <", "click <", "touch 2", "release");
            Assert.Contains("CurrSelectLineIndexText \"1 / 2\"", scene.Show());
            Assert.Contains("  2 #FFFFFFFF\n  3", scene.Show());

            scene.Run("touch 2", "release", "click SAVE");
            Assert.Equal("0 2\n1 3\n", Read(scene, "Line/EASY/stage_1.txt"));
            // The saved map is rebuilt from the lines, each tile on a line written as 1, and the
            // timer is kept.
            Assert.Equal("1 1\n1 1\nTimer 30\n", Read(scene, "Map/EASY/stage_1.txt"));

            scene.Run("click BACK", "click BACK", "click GAME", "click EASY", "click 1");
            Assert.Contains("TimeSliderBar [slider 30.0/30]", scene.Show());
            scene.Run("touch 0", "touch 2", "release", "touch 1", "touch 3", "release");
            Assert.Contains("StageClearPanel", scene.Show());
        }
    }

    [Fact]
    public void AnEmptyOrListedLevelNameChangesNothing()
    {
        using (TestScene scene = new TestScene("Develop"))
        {
            string level = Read(scene, "level.txt");
            DataManager data = new DataManager();
            data.Initialized();
            data.AddLevel(string.Empty);
            data.AddLevel("EASY");
            Assert.Equal(3, data.levelNames.Count);
            Assert.Equal(level, Read(scene, "level.txt"));
        }
    }

    [Fact]
    public void TheMapIsRebuiltFromTheLinesAndTimedOnlyWithATimer()
    {
        using (TestScene scene = new TestScene("Develop"))
        {
            DataManager data = new DataManager();
            data.Initialized();
            data.LoadStage("EASY", 0);
            List<TileBase> line = new List<TileBase>();
            foreach (string name in new string[] { "0", "1", "4" })
            {
                // The tiles are only named, not placed: the save identifies each tile by its
                // GameObject name.
                line.Add(new GameObject(name).AddComponent<DevelopTile>());
            }
            data.ChangeLineData(new List<List<TileBase>>() { new List<TileBase>(), line });

            data.SaveStage("EASY", 0, 0f);
            Assert.Equal("0 1 4\n", Read(scene, "Line/EASY/stage_1.txt"));
            // On the 3 x 3 grid tiles 0 and 1 are row 0, columns 0 and 1, and tile 4 is row 1,
            // column 1, giving rows 1 1 0 and 0 1 0; the empty first line writes nothing to the
            // line file.
            Assert.Equal("1 1 0\n0 1 0\n0 0 0\n", Read(scene, "Map/EASY/stage_1.txt"));

            // A nonzero time adds a Timer line after the grid; a time of 0 writes none.
            data.SaveStage("EASY", 0, 45f);
            Assert.Equal("1 1 0\n0 1 0\n0 0 0\nTimer 45\n", Read(scene, "Map/EASY/stage_1.txt"));
        }
    }
}
