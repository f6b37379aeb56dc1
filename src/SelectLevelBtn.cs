/*
 * Drives one level-selection button. It shows the level title with a clear count and tints a lock
 * panel from a color table. It locks or unlocks the button with a matching icon tint, and forwards
 * clicks through TouchEvent with the title and stage count. OnTouchEvent must run before clicks
 * reach TouchEvent.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class SelectLevelBtn : BaseLevelBtn {

	[SerializeField]
	private Image       m_Icon = null;
	[SerializeField]
	private	Image		m_LockPanel = null;
	[SerializeField]
	private GameObject  m_Lock = null;
	[SerializeField]
	private	string[]	m_ColorCode = null;

	public	Action<string, int> TouchEvent;

	/// <summary>
	/// Set by SetIcon and read in Awake, so an icon given before the object first wakes stays
	/// visible and one never given is hidden.
	/// </summary>
	private	bool		m_bOnIcon;

	public	Font font
	{
		get { return ((m_Title) ? m_Title.font : null); }
		set { if(m_Title) m_Title.font = value; }
	}

	public	Color titleColor
	{
		get {
			Color color = Color.black;
			if(m_LockPanel)
				color = m_LockPanel.color;
			return color;
		}
	}

	void Awake() {
		if(m_Icon)
			m_Icon.gameObject.SetActive(m_bOnIcon);
	}

	/// <summary>
	/// 이름 표시
	/// </summary>
	///	<param name="clearStageCount">클리어 스테이지 수</param>
	/// <param name="colorIndex"></param>
	public void SetTitle(int clearStageCount, int colorIndex) {
		SetTitle(clearStageCount);

		if(m_LockPanel) {
			Color color = Color.black;

			if(m_ColorCode != null) {
				// An index of -1 picks a fixed color; an index past the table, such as 5 with
				// three codes, leaves the panel black.
				if(colorIndex.Equals(-1))
					ColorUtility.TryParseHtmlString("#F64851FF", out color);
				else if(m_ColorCode.Length > colorIndex)
					ColorUtility.TryParseHtmlString(m_ColorCode[colorIndex].Trim(), out color);
			}
			
			m_LockPanel.color = color;
		}
	}

	public	void SetTitle(int clearStageCount) {
		if( m_bisInit && m_Title ) {
			if( 0 < currStageCount )
				m_Title.text = string.Format("{0} ({1}/{2})", titleName, clearStageCount, currStageCount);
			else
				m_Title.text = string.Format("{0}", titleName);
		}
	}
	
	/// <summary>
	/// 버튼 활성/비활성
	/// </summary>
	/// <param name="isActive"></param>
	public	void SetActiveButton(bool isActive) {
		if( m_SelectBtn ) {
			m_SelectBtn.interactable = isActive;
			if(m_Lock) m_Lock.SetActive(!isActive);
			if(m_Icon) {
				Color color = (isActive ? m_SelectBtn.colors.normalColor : m_SelectBtn.colors.disabledColor);
				m_Icon.color = color;
			}
		}
	}

	/// <summary>
	/// 선택 이벤트
	/// </summary>
	public	void OnTouchEvent() {
		if( m_SelectBtn ) {
			// Clearing first keeps repeated calls from stacking handlers; TouchEvent is read at
			// click time, so it can be assigned later.
			m_SelectBtn.onClick.RemoveAllListeners();
			m_SelectBtn.onClick.AddListener(() => {
				if(TouchEvent != null)
					TouchEvent(titleName, currStageCount);
			});
		}
	}

	public	void SetIcon(Sprite sprite) {
		if( m_Icon && sprite ) {
			m_Icon.sprite = sprite;
			m_Icon.gameObject.SetActive(true);
			m_bOnIcon = true;
		} else {
			m_bOnIcon = false;
		}
	}
}
