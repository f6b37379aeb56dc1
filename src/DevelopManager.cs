using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The level editor's start: the level list, a level's stage list, or one stage's grid and lines,
/// one screen at a time, through the scene's DevelopScene references.
/// </summary>
public class DevelopManager : MonoBehaviour
{
    private const int STAGE_LIST_WIDTH_COUNT = 5;
    // The game board's margins, as GameManager gives them to MapManager.SetMap.
    private const float MAP_MARGIN_X = 200f;
    private const float MAP_MARGIN_Y = 360f;

    [SerializeField] private DevelopScene m_Scene;

    private DataManager m_DataMgr;
    private Component[][] m_Screens;

    private string m_Level = string.Empty;
    private int m_nStageIndex = -1;
    private float m_fObjSize;

    private List<DevelopSelectLevelBtn> m_LevelBtns = new List<DevelopSelectLevelBtn>();
    private List<DevelopSelectStageBtn> m_StageBtns = new List<DevelopSelectStageBtn>();
    private List<DevelopTile> m_Tiles = new List<DevelopTile>();
    private List<List<TileBase>> m_Lines = new List<List<TileBase>>();
    private List<List<LineData>> m_LineData = new List<List<LineData>>();
    private LineCountData m_LineCount = new LineCountData(0);

    private void Awake()
    {
        m_DataMgr = new DataManager();
        m_DataMgr.Initialized();

        if (!m_Scene)
        {
            return;
        }

        DevelopScene s = m_Scene;
        m_Screens = new Component[][]
        {
            new Component[] { s.gradeList, s.mainGameSceneBtn, s.addLevel, s.removeLevel },
            new Component[] { s.stageList, s.stageListTitle, s.addStage, s.removeStage, s.stageListBack },
            new Component[] { s.mapField ? s.mapField.transform : null, s.stageTitle, s.stageBack, s.saveStage, s.preBtn, s.nextBtn,
                s.currSelectLineIndexText, s.addLineBtn, s.removeLineBtn, s.widthSliceCountField, s.heightSliceCountField, s.timeField },
        };

        AddListener(s.mainGameSceneBtn, () => { SceneManager.LoadScene("Game"); });
        AddListener(s.addLevel, () => { if (s.popupAddLevel) s.popupAddLevel.gameObject.SetActive(true); });
        AddListener(s.removeLevel, RemoveLevels);
        AddListener(s.addStage, () => { m_DataMgr.AddStage(m_Level); ViewStageList(m_Level); });
        AddListener(s.removeStage, () => { m_DataMgr.RemoveStage(m_Level, m_StageBtns); ViewStageList(m_Level); });
        AddListener(s.stageListBack, ViewLevelList);
        AddListener(s.stageBack, () => { ViewStageList(m_Level); });
        AddListener(s.saveStage, () => { m_DataMgr.ChangeLineData(m_Lines); m_DataMgr.SaveStage(m_Level, m_nStageIndex, GetTime()); });
        AddListener(s.preBtn, () => { m_LineCount.curr--; DrawLines(); });
        AddListener(s.nextBtn, () => { m_LineCount.curr++; DrawLines(); });
        AddListener(s.addLineBtn, AddLine);
        AddListener(s.removeLineBtn, RemoveLine);

        if (s.widthSliceCountField)
        {
            s.widthSliceCountField.onEndEdit.AddListener(ChangeGridSize);
        }
        if (s.heightSliceCountField)
        {
            s.heightSliceCountField.onEndEdit.AddListener(ChangeGridSize);
        }
        if (s.popupAddLevel)
        {
            s.popupAddLevel.OnOkButton = (string level) => { m_DataMgr.AddLevel(level); ViewLevelList(); };
            s.popupAddLevel.gameObject.SetActive(false);
        }

        ViewLevelList();
    }

    private void AddListener(UnityEngine.UI.Button button, UnityEngine.Events.UnityAction action)
    {
        if (button)
        {
            button.onClick.AddListener(action);
        }
    }

    private void View(int screen)
    {
        for (int i = 0; m_Screens.Length > i; i++)
        {
            for (int j = 0; m_Screens[i].Length > j; j++)
            {
                if (m_Screens[i][j])
                {
                    m_Screens[i][j].gameObject.SetActive(i == screen);
                }
            }
        }
        if (0 != screen && m_Scene.popupAddLevel)
        {
            m_Scene.popupAddLevel.gameObject.SetActive(false);
        }
    }

    private void DestroyAll<T>(List<T> list) where T : Component
    {
        for (int i = 0; list.Count > i; i++)
        {
            if (list[i])
            {
                Destroy(list[i].gameObject);
            }
        }
        list.Clear();
    }

    private void ViewLevelList()
    {
        View(0);
        DestroyAll(m_LevelBtns);
        if (!m_Scene.selectGradeBtn || !m_Scene.gradeList)
        {
            return;
        }

        List<string> levels = m_DataMgr.levelNames;
        float sizeY = m_Scene.selectGradeBtn.GetComponent<RectTransform>().sizeDelta.y * 1.15f;
        for (int i = 0; levels.Count > i; i++)
        {
            DevelopSelectLevelBtn btn = Instantiate(m_Scene.selectGradeBtn, m_Scene.gradeList.content).GetComponent<DevelopSelectLevelBtn>();
            btn.Init(levels[i], m_DataMgr.GetStageCount(levels[i]));
            btn.SetTitle();
            btn.SetPosition(Vector2.down * i * sizeY);
            btn.SelectStringValueEvent = ViewStageList;
            m_LevelBtns.Add(btn);
        }
        m_Scene.gradeList.content.sizeDelta = Vector2.up * levels.Count * sizeY;
    }

    private void RemoveLevels()
    {
        for (int i = 0; m_LevelBtns.Count > i; i++)
        {
            if (m_LevelBtns[i].isCheckOn)
            {
                m_DataMgr.RemoveLevel(m_LevelBtns[i].titleName);
            }
        }
        ViewLevelList();
    }

    private void ViewStageList(string level)
    {
        m_Level = level;
        ClearStage();
        View(1);
        DestroyAll(m_StageBtns);
        if (m_Scene.stageListTitle)
        {
            m_Scene.stageListTitle.text = level;
        }
        if (!m_Scene.selectStageBtn || !m_Scene.stageList)
        {
            return;
        }

        int count = m_DataMgr.GetStageCount(level);
        Vector2 size = m_Scene.selectStageBtn.GetComponent<RectTransform>().sizeDelta;
        for (int i = 0; count > i; i++)
        {
            DevelopSelectStageBtn btn = Instantiate(m_Scene.selectStageBtn, m_Scene.stageList.content).GetComponent<DevelopSelectStageBtn>();
            btn.Init(i + 1);
            btn.SetTitle();
            btn.SelectEvent = ViewStage;
            btn.OnTouchEvent();
            btn.SetPosition(new Vector2((i % STAGE_LIST_WIDTH_COUNT) * size.x, -(i / STAGE_LIST_WIDTH_COUNT) * size.y));
            m_StageBtns.Add(btn);
        }
        m_Scene.stageList.content.sizeDelta = Vector2.up * Mathf.CeilToInt((float)count / STAGE_LIST_WIDTH_COUNT) * size.y;
    }

    // number counts from 1, as the stage buttons do.
    private void ViewStage(int number)
    {
        ClearStage();
        View(2);
        m_nStageIndex = number - 1;
        m_DataMgr.LoadStage(m_Level, m_nStageIndex);

        if (m_Scene.stageTitle)
        {
            m_Scene.stageTitle.text = string.Format("{0}-{1}", m_Level, number);
        }
        ShowGridValues();
        if (m_Scene.timeField)
        {
            m_Scene.timeField.text = m_DataMgr.timer.ToString();
        }

        MakeGrid(m_DataMgr.widthCount, m_DataMgr.heightCount);

        List<string[]> lines = m_DataMgr.Lines;
        for (int k = 0; lines.Count > k; k++)
        {
            List<TileBase> line = new List<TileBase>();
            for (int j = 0; lines[k].Length > j; j++)
            {
                DevelopTile tile = m_Tiles.Find((DevelopTile t) => { return t.name.Equals(lines[k][j]); });
                if (tile)
                {
                    line.Add(tile);
                }
            }
            m_Lines.Add(line);
        }
        m_LineCount = new LineCountData(m_Lines.Count);
        m_LineCount.curr = 0;
        DrawLines();
    }

    private void ShowGridValues()
    {
        if (m_Scene.widthSliceCountField)
        {
            m_Scene.widthSliceCountField.text = m_DataMgr.widthCount.ToString();
        }
        if (m_Scene.heightSliceCountField)
        {
            m_Scene.heightSliceCountField.text = m_DataMgr.heightCount.ToString();
        }
    }

    // A tile per cell, laid out as MapManager lays out the game's board.
    private void MakeGrid(int width, int height)
    {
        if (!Camera.main || !m_Scene.tileObj || !m_Scene.mapField || 0 >= width || 0 >= height)
        {
            return;
        }

        Vector2 topLeft;
        m_fObjSize = MapManager.GetCellSize(width, height, MAP_MARGIN_X, MAP_MARGIN_Y, out topLeft);

        for (int i = 0; width * height > i; i++)
        {
            DevelopTile tile = Instantiate(m_Scene.tileObj, m_Scene.mapField.transform).GetComponent<DevelopTile>();
            tile.name = i.ToString();
            tile.Initialized();
            tile.SetSize(m_fObjSize);
            tile.SetPosition(topLeft + new Vector2(i % width, -(i / width)) * m_fObjSize);
            m_Tiles.Add(tile);
        }

        for (int i = 0; m_Tiles.Count > i; i++)
        {
            int x = i % width;
            int y = i / width;
            if (0 < y)
            {
                m_Tiles[i].SetLink(LinkDir.Up, m_Tiles[i - width].name);
            }
            if (height - 1 > y)
            {
                m_Tiles[i].SetLink(LinkDir.Down, m_Tiles[i + width].name);
            }
            if (0 < x)
            {
                m_Tiles[i].SetLink(LinkDir.Left, m_Tiles[i - 1].name);
            }
            if (width - 1 > x)
            {
                m_Tiles[i].SetLink(LinkDir.Right, m_Tiles[i + 1].name);
            }
        }
    }

    private void ClearStage()
    {
        DestroyAll(m_Tiles);
        m_Lines.Clear();
        m_LineData.Clear();
        m_nStageIndex = -1;
    }

    // Every line is drawn anew: a line's colour depends on the number of lines.
    private void DrawLines()
    {
        for (int k = 0; m_LineData.Count > k; k++)
        {
            for (int j = 0; m_LineData[k].Count > j; j++)
            {
                if (m_LineData[k][j].data)
                {
                    Destroy(m_LineData[k][j].data.gameObject);
                }
            }
        }
        m_LineData.Clear();

        for (int k = 0; m_Lines.Count > k; k++)
        {
            List<LineData> list = new List<LineData>();
            Color color = Color.white.GetHue(k, m_Lines.Count);
            for (int j = 0; m_Lines[k].Count > j && m_Scene.lineObj; j++)
            {
                Transform tile = m_Lines[k][j].transform;
                DevelopLine line = Instantiate(m_Scene.lineObj, tile).GetComponent<DevelopLine>();
                line.SetScale(0.5f);
                line.SetPosition(tile.position, Vector2.zero);
                line.SetColor(color);
                line.text = m_Lines[k].Count.ToString();
                line.isOnText = (0 == j);
                list.Add(new LineData() { data = line, pos = tile.position });
            }
            m_LineData.Add(list);
        }

        if (m_Scene.currSelectLineIndexText)
        {
            m_Scene.currSelectLineIndexText.text = string.Format("{0} / {1}", (0 < m_LineCount.max) ? m_LineCount.curr + 1 : 0, m_LineCount.max);
        }
    }

    private void AddLine()
    {
        m_Lines.Add(new List<TileBase>());
        m_LineCount = new LineCountData(m_Lines.Count);
        DrawLines();
    }

    private void RemoveLine()
    {
        int curr = m_LineCount.curr;
        if (m_Lines.Count > curr)
        {
            m_Lines.RemoveAt(curr);
            m_LineCount = new LineCountData(m_Lines.Count);
            m_LineCount.curr = curr;
            DrawLines();
        }
    }

    private void Update()
    {
        if (0 < m_Tiles.Count && Input.GetMouseButtonDown(0))
        {
            Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D hit2D = Physics2D.Raycast(worldPoint, -Vector2.up, m_fObjSize * 0.1f);
            if (null != hit2D.collider)
            {
                DevelopTile tile = hit2D.transform.GetComponent<DevelopTile>();
                if (tile)
                {
                    TouchTile(tile);
                }
            }
        }
    }

    private void TouchTile(TileBase tile)
    {
        if (m_Lines.Count > m_LineCount.curr)
        {
            List<TileBase> line = m_Lines[m_LineCount.curr];
            TileBase last = (0 < line.Count) ? line[line.Count - 1] : null;
            if (last == tile)
            {
                line.RemoveAt(line.Count - 1);
            }
            else if (!m_Lines.Exists((List<TileBase> l) => { return l.Contains(tile); }) && (!last || last.IsLinkCheck(tile.name)))
            {
                line.Add(tile);
            }
            DrawLines();
        }
    }

    private float GetTime()
    {
        float time = 0f;
        return (m_Scene.timeField && float.TryParse(m_Scene.timeField.text, out time)) ? time : 0f;
    }

    // A size that is not a number is put back from the stage.
    private void ChangeGridSize(string value)
    {
        int w = 0;
        int h = 0;
        if (m_Scene.widthSliceCountField && m_Scene.heightSliceCountField
            && int.TryParse(m_Scene.widthSliceCountField.text, out w) && int.TryParse(m_Scene.heightSliceCountField.text, out h)
            && 0 < w && 0 < h)
        {
            m_DataMgr.SetGrid(m_Level, m_nStageIndex, w, h, GetTime());
            ViewStage(m_nStageIndex + 1);
        }
        else
        {
            ShowGridValues();
        }
    }
}
