/*
 * Drives one stage-selection button. SetTitle stores the level and shows the stage number, and
 * clicks report both through TouchEvent. The button takes the clear color once the saved clear
 * count for that level reaches this stage's number.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class SelectStageBtn : BaseStageBtn {

	[SerializeField]
	private	string			m_ClearColorCode = null;

	public	Action<string, int> TouchEvent;

	private	string			m_Level = string.Empty;

	public	Font font
	{
		get { return ((m_Title) ? m_Title.font : null); }
		set { if(m_Title) m_Title.font = value; }
	}

	/// <summary>
	/// Rechecks the saved clear count each time the button is enabled; before SetTitle gives a
	/// level, this does nothing.
	/// </summary>
	void OnEnable() {
		StageClearCheck();
	}

	public	void SetTitle(string level) {
		m_Level = level;
		if( m_Title )
			m_Title.text = string.Format("{0}", number);
	}

	/// <summary>
	/// 버튼 활성/비활성
	/// </summary>
	/// <param name="isActive"></param>
	public	void SetActiveButton(bool isActive) {
		if( m_SelectBtn ) {
			m_SelectBtn.interactable = isActive;
		}
	}
	
	/// <summary>
	/// 선택 이벤트
	/// </summary>
	public	void OnTouchEvent() {
		if( m_SelectBtn ) {
			m_SelectBtn.onClick.RemoveAllListeners();
			m_SelectBtn.onClick.AddListener(() => {
				// Clicks before SetTitle gave a level are ignored.
				if(TouchEvent != null && !string.IsNullOrEmpty(m_Level))
					TouchEvent(m_Level, number);
			});
		}
	}

	public	void StageClearCheck() {
		if(m_SelectBtn && !string.IsNullOrEmpty(m_Level)) {
			string key = string.Format("{0}_StageClearCount", m_Level);
			int stageClearCount = PlayerPrefs.GetInt(key, 0);

			Color color = Color.white;
			// With 5 saved under "Easy_StageClearCount", stages 1 to 5 of level "Easy" get the
			// clear color and stage 6 stays white.
			if(stageClearCount >= number)
				ColorUtility.TryParseHtmlString(m_ClearColorCode.Trim(), out color);

			m_SelectBtn.targetGraphic.color = color;
		}
	}
}
