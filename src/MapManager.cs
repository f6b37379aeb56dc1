using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board: one Tile per map cell, the lines drawn on it, and the solution each line follows.
/// </summary>
public class MapManager : MonoBehaviour
{
    private GameObject m_objTile = null;
    private Font m_Font = null;

    private float m_fObjSize = 0f;
    private bool m_bIsReady = false;
    private int m_nDrawLineIndex = -1;

    private List<Tile> m_Tiles = new List<Tile>();
    private Dictionary<string, Tile> m_TileNames = new Dictionary<string, Tile>();
    private List<List<Tile>> m_Lines = new List<List<Tile>>();
    private List<string[]> m_Solutions = new List<string[]>();

    public bool isReady
    {
        get { return m_bIsReady; }
    }

    public float objSize
    {
        get { return m_fObjSize; }
    }

    public bool isStageClear
    {
        get
        {
            return m_bIsReady && m_Tiles.TrueForAll((Tile tile) => { return -1 < tile.lineIndex; });
        }
    }

    /// <summary>
    /// A null font keeps the tiles' own font.
    /// </summary>
    public void ChangeFont(Font font)
    {
        m_Font = font;
        if (m_Font)
        {
            for (int i = 0; m_Tiles.Count > i; i++)
            {
                m_Tiles[i].font = m_Font;
            }
        }
    }

    /// <summary>
    /// Builds the board from the map's cells ("1" is a tile, named by its cell index), fitted
    /// inside the screen less the two margins, and starts each line filled on its first tile.
    /// </summary>
    public void SetMap(int width, int height, List<string> map, List<string[]> lines, float marginX, float marginY, bool isOneLine)
    {
        Clear();

        if (!m_objTile)
        {
            m_objTile = Resources.Load<GameObject>("Game/Prefabs/Tile");
        }

        if (!m_objTile || 0 >= width || 0 >= height || null == map || null == lines)
        {
            return;
        }

        Vector2 topLeft;
        m_fObjSize = GetCellSize(width, height, marginX, marginY, out topLeft);

        for (int i = 0; map.Count > i; i++)
        {
            if ("1".Equals(map[i]))
            {
                Tile tile = Instantiate(m_objTile, transform).GetComponent<Tile>();
                tile.name = i.ToString();
                tile.Initialized();
                tile.SetSize(m_fObjSize);
                tile.SetPosition(topLeft + new Vector2(i % width, -(i / width)) * m_fObjSize);
                if (m_Font)
                {
                    tile.font = m_Font;
                }

                m_Tiles.Add(tile);
                m_TileNames.Add(tile.name, tile);
            }
        }

        for (int i = 0; m_Tiles.Count > i; i++)
        {
            Tile tile = m_Tiles[i];
            int index = int.Parse(tile.name);
            int x = index % width;

            SetLink(tile, LinkDir.Up, index - width);
            SetLink(tile, LinkDir.Down, index + width);
            if (0 < x)
            {
                SetLink(tile, LinkDir.Left, index - 1);
            }
            if (width - 1 > x)
            {
                SetLink(tile, LinkDir.Right, index + 1);
            }

            tile.Active();
        }

        for (int k = 0; lines.Count > k; k++)
        {
            m_Solutions.Add(lines[k]);
            m_Lines.Add(new List<Tile>());

            Tile start = (0 < lines[k].Length) ? FindTile(lines[k][0]) : null;
            if (start)
            {
                start.SetFillColor(k, lines.Count, isOneLine);
                start.Fill(k, null);
                m_Lines[k].Add(start);
                RefreshLine(k);
            }
        }

        m_bIsReady = true;
    }

    /// <summary>
    /// A cell's size in world units for a width x height grid fitted inside the screen less the two
    /// margins and centred on it, and the position of its top-left cell.
    /// </summary>
    public static float GetCellSize(int width, int height, float marginX, float marginY, out Vector2 topLeft)
    {
        Camera cam = Camera.main;
        float pixelSize = Mathf.Min((Screen.width - marginX) / width, (Screen.height - marginY) / height);
        float size = cam.ScreenToWorldPoint(Vector3.right * pixelSize).x - cam.ScreenToWorldPoint(Vector3.zero).x;

        Vector2 center = cam.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f));
        topLeft = center + new Vector2(-(width - 1) * 0.5f, (height - 1) * 0.5f) * size;
        return size;
    }

    private void SetLink(Tile tile, LinkDir dir, int index)
    {
        Tile neighbour = FindTile(index.ToString());
        if (neighbour)
        {
            tile.SetLink(dir, neighbour.name);
        }
    }

    private Tile FindTile(string name)
    {
        Tile tile = null;
        m_TileNames.TryGetValue(name, out tile);
        return tile;
    }

    /// <summary>
    /// Called every frame while the finger is down, with the tile under it.
    /// </summary>
    public void DrawLine(Tile tile)
    {
        if (!m_bIsReady || !tile)
        {
            return;
        }

        if (0 > m_nDrawLineIndex)
        {
            // Touching a tile of a line starts drawing that line from the touched tile.
            if (m_Lines.Count > tile.lineIndex && -1 < tile.lineIndex)
            {
                m_nDrawLineIndex = tile.lineIndex;
                CutLine(m_nDrawLineIndex, m_Lines[m_nDrawLineIndex].IndexOf(tile));
            }
            return;
        }

        List<Tile> line = m_Lines[m_nDrawLineIndex];
        Tile head = line[line.Count - 1];
        int index = line.IndexOf(tile);
        if (-1 < index)
        {
            CutLine(m_nDrawLineIndex, index);
        }
        else if (0 > tile.lineIndex && head.IsLinkCheck(tile.name) && m_Solutions[m_nDrawLineIndex].Length > line.Count)
        {
            AddTile(m_nDrawLineIndex, tile);
            RefreshLine(m_nDrawLineIndex);
        }
    }

    public void EndDrawLine()
    {
        m_nDrawLineIndex = -1;
    }

    /// <summary>
    /// Reset: every line is cut back to its start tile.
    /// </summary>
    public void ClearLines()
    {
        for (int k = 0; m_Lines.Count > k; k++)
        {
            CutLine(k, 0);
        }
        m_nDrawLineIndex = -1;
    }

    public void Clear()
    {
        for (int i = 0; m_Tiles.Count > i; i++)
        {
            if (m_Tiles[i])
            {
                Destroy(m_Tiles[i].gameObject);
            }
        }
        m_Tiles.Clear();
        m_TileNames.Clear();
        m_Lines.Clear();
        m_Solutions.Clear();
        m_nDrawLineIndex = -1;
        m_bIsReady = false;
    }

    /// <summary>
    /// A tip: the first line that differs from its solution is drawn along it, taking back the
    /// tiles it needs from the other lines.
    /// </summary>
    public void Pathfinder()
    {
        for (int k = 0; m_Lines.Count > k; k++)
        {
            List<Tile> line = m_Lines[k];
            string[] solution = m_Solutions[k];
            if (IsSolved(k) || 0 == line.Count)
            {
                continue;
            }

            CutLine(k, 0);
            for (int i = 1; solution.Length > i; i++)
            {
                Tile tile = FindTile(solution[i]);
                if (!tile)
                {
                    break;
                }

                int other = tile.lineIndex;
                if (-1 < other)
                {
                    CutLine(other, m_Lines[other].IndexOf(tile) - 1);
                }
                AddTile(k, tile);
            }
            RefreshLine(k);
            m_nDrawLineIndex = -1;
            return;
        }
    }

    private bool IsSolved(int k)
    {
        List<Tile> line = m_Lines[k];
        string[] solution = m_Solutions[k];
        if (line.Count != solution.Length)
        {
            return false;
        }
        for (int i = 0; solution.Length > i; i++)
        {
            if (!line[i].name.Equals(solution[i]))
            {
                return false;
            }
        }
        return true;
    }

    private void AddTile(int k, Tile tile)
    {
        List<Tile> line = m_Lines[k];
        tile.SetFillColor(k, m_Lines.Count);
        tile.Fill(k, line[line.Count - 1].name);
        line.Add(tile);
    }

    /// <summary>
    /// Empties the line's tiles after the given index, last first. The start tile is never emptied.
    /// </summary>
    private void CutLine(int k, int index)
    {
        List<Tile> line = m_Lines[k];
        index = Mathf.Max(index, 0);
        while (line.Count - 1 > index)
        {
            int last = line.Count - 1;
            line[last].Empty(line[last - 1].name);
            line.RemoveAt(last);
        }
        RefreshLine(k);
    }

    /// <summary>
    /// The head shows the tiles still to fill; every other tile of the line points to the next.
    /// </summary>
    private void RefreshLine(int k)
    {
        List<Tile> line = m_Lines[k];
        int last = line.Count - 1;
        for (int i = 0; last > i; i++)
        {
            line[i].SetCount(-1);
            line[i].SetDirectionSign(line[i + 1].name);
        }
        if (-1 < last)
        {
            line[last].SetCount(m_Solutions[k].Length - line.Count);
            line[last].SetDirectionSign(null);
        }
    }
}
