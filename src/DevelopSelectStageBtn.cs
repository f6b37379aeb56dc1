/*
 * A stage button that shows its number and, once OnTouchEvent has run, reports that number through
 * SelectEvent on click.
 */
using UnityEngine;

public class DevelopSelectStageBtn : BaseStageBtn
{
    [SerializeField]
    private UnityEngine.UI.Toggle m_CheckBox;

    public System.Action<int> SelectEvent;
    public bool isCheckOn
    {
        get => m_CheckBox ? m_CheckBox.isOn : false;
    }
    public void Init(int number)
    {
        base.Init(number);

        if (m_CheckBox)
        {
            m_CheckBox.isOn = false;
        }
    }

    public void SetTitle()
    {
        if (m_Title)
        {
            m_Title.text = number.ToString();
        }
    }

    public void OnTouchEvent()
    {
        // This replaces any earlier listener, so calling it again does not stack handlers.
        m_SelectBtn.onClick.RemoveAllListeners();
        m_SelectBtn.onClick.AddListener(() => { SelectEvent?.Invoke(number); });
    }
}
