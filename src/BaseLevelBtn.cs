/*
 * Keeps a level button's title and stage count and places the button in UI anchor space.
 * SetPosition does nothing until Init has run.
 */
using UnityEngine;

public class BaseLevelBtn : MonoBehaviour
{
    [SerializeField]
    protected UnityEngine.UI.Text       m_Title;
    [SerializeField]
    protected UnityEngine.UI.Button     m_SelectBtn;

    RectTransform   m_rtTransform;

    string  m_titleName = string.Empty;
    public string titleName
    {
        get => m_titleName;
    }

    int     m_nStageCount;
    public int currStageCount
    {
        get => m_nStageCount;
    }

    protected  bool  m_bisInit = false;
    public void Init(string title, int stageCount)
    {
        // Only the first call sets values, so a later call with a different title or count is
        // ignored.
        if (m_bisInit == false)
        {
            m_rtTransform       = GetComponent<RectTransform>();
            m_titleName         = title;
            m_nStageCount       = stageCount;

            m_bisInit   = true;
        }
    }

    public void SetPosition(Vector2 pos)
    {
        if (m_bisInit && m_rtTransform)
        {
            m_rtTransform.anchoredPosition = pos;
        }
    }
}
