/*
 * Keeps a stage button's number and reads or sets its anchored UI position.
 */
using UnityEngine;

public class BaseStageBtn : MonoBehaviour
{
    [SerializeField]
    protected UnityEngine.UI.Text       m_Title;
    [SerializeField]
    protected UnityEngine.UI.Button     m_SelectBtn;

    RectTransform   m_rtTransform;

    int             m_Number;
    public int number
    {
        get => m_Number;
    }
    public Vector2 position
    {
        // Returns Vector2.zero before Init, because the RectTransform is only fetched there.
        get => m_rtTransform ? m_rtTransform.anchoredPosition : Vector2.zero;
    }

    bool            m_bisInit = false;
    public void Init(int number)
    {
        if(m_bisInit == false)
        {
            m_rtTransform   = GetComponent<RectTransform>();
            m_Number        = number;

            m_bisInit = true;
        }
    }

    public void SetPosition(Vector2 pos)
    {
        // This checks only the RectTransform, not the init flag. Before Init the transform is
        // unset, so the call does nothing.
        if(m_rtTransform)
        {
            m_rtTransform.anchoredPosition = pos;
        }
    }
}
