/*
 * Reads and writes the puzzle's level and stage text data under Resources/Data: a level list of
 * numbered names and, for each level, a map file and a line file per stage. Initialized must run
 * first to parse the level list. LoadStage then fills the shared grid size, timer, map rows and
 * line lists that the map, Lines and timer getters expose. The editing calls (AddLevel, AddStage,
 * ChangeLineData, SetGrid, SaveStage, RemoveStage) rewrite that same state and write it back
 * through GetDataPath, in the space-separated format the loaders parse. LoadBoostBannerData is a
 * coroutine that fetches two URLs over the web.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One entry of the level list: the number orders the levels and the name is the rest of its line
/// in the level file.
/// </summary>
public class MapData
{
    public string name;
    public int number;
}

/// <summary>
/// The two URLs from the boost banner download: the first line becomes textureUrl and the second
/// bannerUrl.
/// </summary>
public class BoostBannerData
{
    public string textureUrl { get; set; }
    public string bannerUrl { get; set; }
}

public class DataManager
{
    /// <summary>
    /// One instance is reused by every download, so the callback gets the same object each time
    /// with its fields overwritten.
    /// </summary>
    private BoostBannerData m_BoostBanner = new BoostBannerData();

    private bool m_IsInit;
    /// <summary>
    /// Seconds from the stage map's Timer line, or zero when the map has none.
    /// </summary>
    private float m_fTimer;

    private int m_WidthCount;
    private int m_HeightCount;

    /// <summary>
    /// Sorted by number after each load, so positions in levelNames follow numeric order.
    /// </summary>
    private List<MapData> m_LevelNames = new List<MapData>();
    /// <summary>
    /// One list per line of the stage's line file, each holding that line's space-separated tokens.
    /// </summary>
    private List<List<string>> m_CurrStageLines = new List<List<string>>();
    /// <summary>
    /// Grid rows of the current stage, each an array of cell tokens; ChangeLineData rewrites them
    /// as "0" and "1".
    /// </summary>
    private List<string[]> m_Map = new List<string[]>();

    public bool isInit { get { return m_IsInit; } }

    public BoostBannerData boostBanner { get { return m_BoostBanner; } }

    public List<string> levelNames
    {
        get
        {
            // The sort reorders the stored list in place on every read, so a level added by
            // AddLevel also ends up in number order here.
            m_LevelNames.Sort((MapData a, MapData b)=> {
                return a.number.CompareTo(b.number);
            });

            List<string> list = new List<string>();
            int listCount = m_LevelNames.Count;
            for (int i = 0; listCount > i; i++)
            {
                list.Add(m_LevelNames[i].name);
            }
            return list;
        }
    }

    public List<string[]> Lines {
        get
        {
            List<string[]> list = new List<string[]>();
            int listCount = m_CurrStageLines.Count;
            for (int i = 0; listCount > i; i++)
            {
                // Each inner list is copied into a new array, so callers can't change the stored
                // lines through the result.
                list.Add(m_CurrStageLines[i].ToArray());
            }
            return list;
        }
    }

    public List<string> map {
        get
        {
            // Flattens the rows in order: with 5 columns, the cell at row 1, column 2 lands at
            // index 7.
            List<string> list = new List<string>();
            int lineCount = m_Map.Count;
            for (int i = 0; lineCount > i; i++)
            {
                string[] line = m_Map[i];
                for (int j = 0; line.Length > j; j++)
                {
                    list.Add(line[j]);
                }
            }
            return list;
        }
    }

    public float timer { get { return m_fTimer; } }

    public int widthCount { get { return m_WidthCount; } }
    public int heightCount { get { return m_HeightCount; } }

    public void Initialized()
    {
        try
        {
            // Resources.Load returns null for a missing asset, so .text then throws, the exception
            // propagates and isInit stays false.
            TextAsset textAsset = Resources.Load<TextAsset>("Data/level");
            LoadLevelData(textAsset.text.Trim());
            m_IsInit = true;
        }
        catch (System.Exception e)
        {
            throw e;
        }
    }

    /// <summary>
    /// Rereads the same asset as Initialized but leaves isInit as it is; MainView calls it to pick
    /// up edits written by SaveLevelData.
    /// </summary>
    public void ReLoadLevelData()
    {
        try
        {
            TextAsset textAsset = Resources.Load<TextAsset>("Data/level");
            LoadLevelData(textAsset.text.Trim());
        }
        catch (System.Exception e)
        {
            throw e;
        }
    }

    /// <summary>
    /// Each line reads "number name…". The first token is parsed as the number, and the remaining
    /// tokens, rejoined with single spaces, form the name: "2 1 LINE STAGE" gives number 2 and name
    /// "1 LINE STAGE". A line with one token is skipped, a non-numeric first token makes int.Parse
    /// throw, and reading stops at the first empty line.
    /// </summary>
    private void LoadLevelData(string text)
    {
        try
        {
            if (!string.IsNullOrEmpty(text))
            {
                using (System.IO.StringReader reader = new System.IO.StringReader(text))
                {
                    // The list is cleared only when the text is non-empty, so empty text leaves
                    // the previous list in place.
                    m_LevelNames.Clear();

                    string buffer = reader.ReadLine();
                    while (!string.IsNullOrEmpty(buffer))
                    {
                        string[] array = buffer.Trim().Split(' ');
                        if (1 < array.Length)
                        {
                            StringBuilder builder = new StringBuilder();
                            for (int j = 1; array.Length > j; j++)
                            {
                                builder.Append(array[j]);
                                if(array.Length - 1 > j)
                                {
                                    builder.Append(' ');
                                }
                            }
                            m_LevelNames.Add(new MapData() { number = int.Parse(array[0]), name = builder.ToString() });
                        }
                        buffer = reader.ReadLine();
                    }

                    m_LevelNames.Sort((MapData a, MapData b) =>
                    {
                        return a.number.CompareTo(b.number);
                    });
                }
            }
        }
        catch (System.Exception e)
        {
            throw e;
        }
    }

    /// <summary>
    /// Writes the same "number name" lines that LoadLevelData reads, to the level.txt that
    /// Resources loads as Data/level.
    /// </summary>
    public void SaveLevelData()
    {
        m_LevelNames.Sort((MapData a, MapData b) =>
        {
            return a.number.CompareTo(b.number);
        });

        StringBuilder builder = new StringBuilder();
        for (int i = 0; m_LevelNames.Count > i; i++)
        {
            builder.Append(m_LevelNames[i].number).Append(' ').Append(m_LevelNames[i].name).Append('\n');
        }
        // With an empty path, GetDataPath yields the Data folder itself, which must exist before
        // the write.
        System.IO.Directory.CreateDirectory(GetDataPath(string.Empty));
        System.IO.File.WriteAllText(GetDataPath("level.txt"), builder.ToString());
    }

    public void AddLevel(string level)
    {
        level = (null != level) ? level.Trim() : string.Empty;
        // Names are compared after trimming, and an empty or already listed name is ignored, so
        // names stay unique.
        if (string.IsNullOrEmpty(level) || null != m_LevelNames.Find((MapData d) => { return d.name.Equals(level); }))
        {
            return;
        }

        // The new level gets one more than the highest number so far: numbers 1, 2 and 5 give 6,
        // and an empty list gives 1.
        int number = 0;
        for (int i = 0; m_LevelNames.Count > i; i++)
        {
            number = Mathf.Max(number, m_LevelNames[i].number);
        }
        m_LevelNames.Add(new MapData() { number = number + 1, name = level });

        System.IO.Directory.CreateDirectory(GetDataPath("Map/" + level));
        System.IO.Directory.CreateDirectory(GetDataPath("Line/" + level));
        SaveLevelData();
    }

    public void RemoveLevel(string level)
    {
        // Only a listed name is removed, so an empty name can never delete the whole Map folder.
        if (string.IsNullOrEmpty(level) || 0 == m_LevelNames.RemoveAll((MapData d) => { return d.name.Equals(level); }))
        {
            return;
        }

        // Both folders are deleted together with all their stage files.
        string[] folders = { GetDataPath("Map/" + level), GetDataPath("Line/" + level) };
        for (int i = 0; folders.Length > i; i++)
        {
            if (System.IO.Directory.Exists(folders[i]))
            {
                System.IO.Directory.Delete(folders[i], true);
            }
        }
        SaveLevelData();
    }

    public void AddStage(string level)
    {
        if (!string.IsNullOrEmpty(level))
        {
            // The index passed is the current stage count, and SaveStage adds one, so a level with
            // 3 stages gains an empty 5 by 5 stage_4 with no timer.
            SetGrid(level, GetStageCount(level), 5, 5, 0f);
        }
    }

    public void RemoveStage(string level, List<DevelopSelectStageBtn> list)
    {
        if (string.IsNullOrEmpty(level) || null == list)
        {
            return;
        }

        // Collects the one-based numbers of the checked buttons and skips null entries.
        List<int> removes = new List<int>();
        for (int i = 0; list.Count > i; i++)
        {
            if (list[i] && list[i].isCheckOn)
            {
                removes.Add(list[i].number);
            }
        }

        // The stages left move down to fill the gaps: stage_n becomes stage_next, next <= n.
        string[] folders = { "Map", "Line" };
        int count = GetStageCount(level);
        int next = 1;
        // With 4 stages and stage 2 checked, stage_1 stays, stage_2 is deleted, stage_3 becomes
        // stage_2 and stage_4 becomes stage_3. Numbers are walked upward, so each target name has
        // already been deleted or moved away before a file moves onto it.
        for (int n = 1; count >= n; n++)
        {
            bool isRemove = removes.Contains(n);
            for (int i = 0; folders.Length > i; i++)
            {
                string path = GetDataPath(string.Format("{0}/{1}/stage_{2}.txt", folders[i], level, n));
                if (isRemove)
                {
                    System.IO.File.Delete(path);
                }
                else if (next != n && System.IO.File.Exists(path))
                {
                    System.IO.File.Move(path, GetDataPath(string.Format("{0}/{1}/stage_{2}.txt", folders[i], level, next)));
                }
            }

            if (!isRemove)
            {
                next++;
            }
        }
    }

    public int GetStageCount(string level)
    {
        try
        {
            if (!string.IsNullOrEmpty(level))
            {
                // Counts every asset Resources finds in the level's map folder, so any other asset
                // placed there counts as a stage too.
                Object[] array = Resources.LoadAll(string.Format("Data/Map/{0}", level));
                if (null != array)
                {
                    return array.Length;
                }
            }
        }
        catch (System.Exception e)
        {
            throw e;
        }
        return 0;
    }

    private void GetMapSize(string text)
    {
        try
        {
            // Reset first, so an empty or failed read leaves a zero-sized grid with no timer.
            m_WidthCount = 0;
            m_HeightCount = 0;
            m_fTimer = 0f;
            
            if (!string.IsNullOrEmpty(text))
            {
                using (System.IO.StringReader reader = new System.IO.StringReader(text))
                {
                    string buffer = reader.ReadLine();
                    // The width is the token count of the untrimmed first line, so a map's first
                    // line must be a grid row.
                    string[] array = buffer.Split(' ');
                    if (null != array)
                    {
                        m_WidthCount = array.Length;
                    }

                    m_Map.Clear(); 
                    // Reading stops at the first empty line. Each other line is either the Timer
                    // entry or a grid row, and only rows add to the height.
                    while (!string.IsNullOrEmpty(buffer))
                    {
                        string[] cells = buffer.Trim().Split(' ');
                        if (0 < cells.Length)
                        {
                            // Any first token containing "Timer" marks the timer line; a value
                            // that doesn't parse leaves the timer at zero.
                            if (cells[0].Contains("Timer"))
                            {
                                if (1 < cells.Length)
                                {
                                    float timer = 0f;
                                    if (float.TryParse(cells[1], out timer))
                                    {
                                        m_fTimer = timer;
                                    }
                                }
                            }
                            else
                            {
                                m_Map.Add(cells);
                                m_HeightCount++;
                            }
                        }

                        buffer = reader.ReadLine();
                    }
                }
            }
        }
        catch(System.Exception e)
        {
            m_WidthCount = 0;
            m_HeightCount = 0;
            throw e;
        }
    }

    /// <summary>
    /// Splits each line into its space-separated tokens and stops at the first empty line; empty
    /// text gives an empty list.
    /// </summary>
    private List<List<string>> LoadStageData(string text)
    {
        try
        {
            if (!string.IsNullOrEmpty(text))
            {
                using (System.IO.StringReader reader = new System.IO.StringReader(text))
                {
                    List<List<string>> list = new List<List<string>>();
                    string buffer = reader.ReadLine();
                    while (!string.IsNullOrEmpty(buffer))
                    {
                        string[] array = buffer.Trim().Split(' ');
                        List<string> tempList = new List<string>();
                        for (int i = 0; array.Length > i; i++)
                        {
                            tempList.Add(array[i]);
                        }
                        list.Add(tempList);
                        buffer = reader.ReadLine();              
                    }

                    return list;
                }
            }
        }
        catch (System.Exception e)
        {
            throw e;
        }
        return new List<List<string>>();
    }

    public void LoadStage(string level, int index)
    {
        try
        {
            if (!string.IsNullOrEmpty(level) && 0 <= index)
            {
                // The index is zero-based but files are numbered from one: index 0 loads stage_1.
                // The map is parsed before the line file is loaded, so if the line asset is
                // missing, the grid has already been replaced when .text throws.
                TextAsset textAsset = Resources.Load<TextAsset>(string.Format("Data/Map/{0}/stage_{1}", level, index + 1));
                GetMapSize(textAsset.text.Trim());

                TextAsset lineTextAsset = Resources.Load<TextAsset>(string.Format("Data/Line/{0}/stage_{1}", level, index + 1));
                m_CurrStageLines = LoadStageData(lineTextAsset.text.Trim());
            }
        }
        catch (System.Exception e)
        {
            throw e;
        }
    }

    /// <summary>
    /// Returns the stored list itself, not a copy; an index at or past the count gives a new empty
    /// list.
    /// </summary>
    public List<string> GetLine(int index)
    {
        if (m_CurrStageLines.Count > index)
        {
            return m_CurrStageLines[index];
        }
        return new List<string>();
    }

    /// <summary>
    /// Rebuilds the grid at the current width and height with every cell "0", then stores each
    /// non-empty tile list as a line of tile names.
    /// </summary>
    public void ChangeLineData(List<List<TileBase>> list)
    {
        m_CurrStageLines.Clear();
        m_Map.Clear();
        for (int y = 0; m_HeightCount > y; y++)
        {
            string[] row = new string[m_WidthCount];
            for (int x = 0; m_WidthCount > x; x++)
            {
                row[x] = "0";
            }
            m_Map.Add(row);
        }

        // A null list, as SetGrid passes, or a zero width leaves the all-"0" grid with no lines.
        if (null == list || 0 >= m_WidthCount)
        {
            return;
        }

        for (int i = 0; list.Count > i; i++)
        {
            if (null == list[i] || 0 == list[i].Count)
            {
                continue;
            }

            List<string> line = new List<string>();
            for (int j = 0; list[i].Count > j; j++)
            {
                string name = list[i][j].name;
                line.Add(name);

                // A tile name that parses as a cell index marks row index / width, column index %
                // width as "1": with width 5, "7" marks row 1, column 2. Names that don't parse or
                // that point past the last row stay in the line but mark nothing.
                int index = -1;
                if (int.TryParse(name, out index) && 0 <= index && m_Map.Count > index / m_WidthCount)
                {
                    m_Map[index / m_WidthCount][index % m_WidthCount] = "1";
                }
            }
            m_CurrStageLines.Add(line);
        }
    }

    /// <summary>
    /// Both texts put one space between tokens and a newline after each row, the format that
    /// GetMapSize and LoadStageData read back.
    /// </summary>
    private void SaveStage(string linePath, string mapPath, float timer)
    {
        StringBuilder lines = new StringBuilder();
        for (int i = 0; m_CurrStageLines.Count > i; i++)
        {
            lines.Append(string.Join(" ", m_CurrStageLines[i])).Append('\n');
        }

        StringBuilder map = new StringBuilder();
        for (int i = 0; m_Map.Count > i; i++)
        {
            map.Append(string.Join(" ", m_Map[i])).Append('\n');
        }
        // The timer comes last: the width is read from the first line.
        if (0f < timer)
        {
            map.Append("Timer ").Append(timer).Append('\n');
        }

        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(linePath));
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(mapPath));
        System.IO.File.WriteAllText(linePath, lines.ToString());
        System.IO.File.WriteAllText(mapPath, map.ToString());
    }

    public void SaveStage(string level, int index, float timer)
    {
        if (!string.IsNullOrEmpty(level) && 0 <= index)
        {
            // m_fTimer never drops below zero, and the raw value passed on writes a Timer line
            // only when it is above zero, so a negative timer means none in both places.
            m_fTimer = Mathf.Max(timer, 0f);
            SaveStage(GetDataPath(string.Format("Line/{0}/stage_{1}.txt", level, index + 1)), GetDataPath(string.Format("Map/{0}/stage_{1}.txt", level, index + 1)), timer);
        }
    }

    /// <summary>
    /// Resizes the current grid, clears it and its lines, and saves the result at once as the given
    /// stage; a non-positive size or a negative index does nothing.
    /// </summary>
    public void SetGrid(string level, int index, int w, int h, float timer)
    {
        if (string.IsNullOrEmpty(level) || 0 > index || 0 >= w || 0 >= h)
        {
            return;
        }

        m_WidthCount = w;
        m_HeightCount = h;
        ChangeLineData(null);
        SaveStage(level, index, timer);
    }

    /// <summary>
    /// A path under Application.dataPath/Resources/Data, where Resources reads the data.
    /// </summary>
    private string GetDataPath(string path)
    {
        return string.Format("{0}/Resources/Data/{1}", Application.dataPath, path);
    }

    /// <summary>
    /// The caller must run this with StartCoroutine; it yields one frame at a time until the
    /// download finishes.
    /// </summary>
    public IEnumerator LoadBoostBannerData(string url, System.Action<BoostBannerData> callback)
    {
        if (!string.IsNullOrEmpty(url))
        {
            using (WWW www = new WWW(url))
            {
                while (!www.isDone)
                {
                    yield return null;
                }

                if (!string.IsNullOrEmpty(www.text))
                {
                    // The text must split into exactly two parts: "a\nb" works, but a trailing
                    // newline gives three parts, and then nothing is set or reported.
                    string[] array = www.text.Split('\n');
                    if (null != array)
                    {
                        if (array.Length.Equals(2))
                        {
                            m_BoostBanner.textureUrl = array[0];
                            m_BoostBanner.bannerUrl = array[1];

                            if (null != callback)
                            {
                                callback(m_BoostBanner);
                            }
                        }
                    }
                }
            }
        }
    }
}
