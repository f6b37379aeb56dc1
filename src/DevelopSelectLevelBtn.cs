/*
 * A level button for the editor list that reports its title when clicked and has a checkbox whose
 * state is read through isCheckOn.
 */
using UnityEngine;

public class DevelopSelectLevelBtn : BaseLevelBtn
{
    [SerializeField]
    private UnityEngine.UI.Toggle m_CheckBox;

    public System.Action<string> SelectStringValueEvent;
    public bool isCheckOn
    {
        get => m_CheckBox ? m_CheckBox.isOn : false;
    }
    /// <summary>
    /// This hides the base Init rather than overriding it. Called through a BaseLevelBtn reference,
    /// the listener and checkbox setup below are skipped.
    /// </summary>
    public void Init(string title, int stageCount)
    {
        base.Init(title, stageCount);

        if (m_SelectBtn)
        {
            // Clearing first means repeated Init calls leave a single click handler.
            m_SelectBtn.onClick.RemoveAllListeners();
            m_SelectBtn.onClick.AddListener(() => { SelectStringValueEvent?.Invoke(titleName); });
        }

        if (m_CheckBox)
        {
            m_CheckBox.isOn = false;
        }
    }

    public void SetTitle()
    {
        if(m_Title)
        {
            m_Title.text = string.Format("{0} ({1})", titleName, currStageCount);
        }
    }
}
