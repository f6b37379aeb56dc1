/*
 * Runs one board tile that a rotation clip turns between its empty and filled sides. Initialized
 * resets it to a hidden, unlinked state with no count or arrow, and Active shows it. Fill plays
 * the clip forward and records the tile's line, while Empty plays it backward and clears the line;
 * m_bIsFront keeps these two alternating. The fill color comes from a color table, from a per-line
 * random pick shared by every tile through a static map, or from a hue based on line position.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Tile : TileBase {

	[SerializeField]
	private Animation		m_Ani;
	[SerializeField]
	private BoxCollider2D	m_Collider = null;
	[SerializeField]
	private	SpriteRenderer	m_Empty = null;
	[SerializeField]
	private SpriteRenderer	m_Fill = null;
	[SerializeField]
	private SpriteRenderer	m_Dir = null;
	[SerializeField]
	private TextMesh		m_Count = null;
	[SerializeField]
	private string[]		m_ColorCode = null;

	private	Transform		m_trDirPivot = null;
	private	bool			m_bIsFront = true;
	/// <summary>
	/// -1 means the tile belongs to no line.
	/// </summary>
	private int				m_nLineIndex = -1;
	/// <summary>
	/// Shared by all tiles; maps a line index to a random index into the color table.
	/// </summary>
	private	static	Dictionary<int, int>	randomColor = new Dictionary<int, int>();

	public	int lineIndex
	{
		get { return m_nLineIndex; }
	}
	public	Font font
	{
		get { return ((m_Count) ? m_Count.font : null); }
		set {
			if(m_Count) {
				m_Count.font = value;
				// The text mesh draws with the font's own material, so the material is swapped
				// along with the font.
				m_Count.GetComponent<MeshRenderer>().material = value.material;
			}
		}
	}
	
	public	void Initialized() {
		if( m_Collider && m_Empty && m_Fill ) {
			if( m_Dir && !m_trDirPivot ) {
				m_trDirPivot = m_Dir.transform.parent;

				m_trDirPivot.eulerAngles = Vector3.zero;
				m_trDirPivot.gameObject.SetActive(false);
				// The arrow sorts one above the fill and the count two above, so both stay visible
				// over it.
				m_Dir.sortingOrder = m_Fill.sortingOrder + 1;
				// Placing the arrow half a tile width to the right of its pivot lets a pivot
				// rotation point it at any edge.
				m_Dir.transform.localPosition = Vector2.right * m_Empty.size.x * 0.5f;
			}

			if(m_Count) {
				MeshRenderer mr = m_Count.GetComponent<MeshRenderer>();
				mr.sortingOrder = m_Fill.sortingOrder + 2;
			}

			SetCount(-1);
			m_nLineIndex = -1;
			m_Up = string.Empty;
			m_Down = string.Empty;
			m_Left = string.Empty;
			m_Right = string.Empty;
			SetDirectionSign(null);

			transform.eulerAngles = Vector3.zero;
			m_Fill.flipX = false;
			m_Fill.flipY = false;

			if( m_Empty ) m_Empty.gameObject.SetActive(true);
			if( m_Fill ) m_Fill.gameObject.SetActive(false);

			m_bIsFront = true;
			gameObject.SetActive(false);
		}
	}

	public	void SetCount(int count) {
		if(m_Count) {
			m_Count.text = count.ToString();
			// Any negative count hides the text.
			m_Count.gameObject.SetActive(-1 < count);
		}
	}
	
	public	void Active() {
		gameObject.SetActive(true);
	}

	public	void SetSize(float size) {
		if( m_Collider && m_Empty && m_Fill ) {
			m_Fill.size = m_Collider.size = m_Empty.size;
			// A size of 1.5 with an empty sprite 0.5 wide gives a scale of 3.
			float scale = size / m_Empty.size.x;
			transform.localScale = new Vector3(scale, scale, 1);
		}
	}

	public	void SetFillColor(int lineIndex, int lineCount) {
		if( m_Fill ) {
			Color color = Color.black;
			if( m_ColorCode != null && m_ColorCode.Length > lineIndex ) {
				int idx = lineIndex;
				if( 0 < randomColor.Count && randomColor.ContainsKey(lineIndex) )
					idx = randomColor[lineIndex];
				ColorUtility.TryParseHtmlString(m_ColorCode[idx].Trim(), out color);
			} else {
				Color start = Color.white;
				color = start.GetHue(lineCount - lineIndex, lineCount);
			}
			m_Fill.color = color;
		}
	}

	public	void SetFillColor(int lineIndex, int lineCount, bool isRandom) {
		if(isRandom) {
			int rndIdx = UnityEngine.Random.Range(0, m_ColorCode.Length);
			if(randomColor.ContainsKey(lineIndex))
				randomColor[lineIndex] = rndIdx;
			else
				randomColor.Add(lineIndex, rndIdx);
		} else {
			// Passing false clears the random picks of every line, not only this one.
			randomColor.Clear();
		}
		SetFillColor(lineIndex, lineCount);
	}

	private	string GetAnimationClipName(string name) {
		string anim = "RotationTileDown";
		if(!string.IsNullOrEmpty(name)) {
			m_Fill.flipX = false;
			m_Fill.flipY = false;

			LinkDir dir = GetDirection(name);
			// Left and Right flip the fill horizontally; every other direction, including none,
			// flips it vertically.
			switch(dir) {
				case LinkDir.Left:
				case LinkDir.Right:
					m_Fill.flipX = true;
					break;
				default:
					m_Fill.flipY = true;
					break;
			}
			string type = (dir.Equals(LinkDir.None) ? "Down" : dir.ToString());
			anim = string.Format("RotationTile{0}", type);
		} else {
			m_Fill.flipY = true;
		}
		return anim;
	}
	
	public	void Fill(int lineIndex, string name) {
		if( m_Ani && m_bIsFront ) {
			string anim = GetAnimationClipName(name);
			m_nLineIndex = lineIndex;
			m_Ani[anim].speed = 1.0f;
			m_Ani[anim].time = 0f;
			m_Ani.Play(anim);
			m_bIsFront = false;
		}
	}
	
	public	void Empty(string name) {
		if( m_Ani && !m_bIsFront ) {
			SetCount(-1);
			string anim = GetAnimationClipName(name);
			m_nLineIndex = -1;
			// Running the clip backward from its end turns the tile back to its empty side.
			m_Ani[anim].speed = -1.0f;
			m_Ani[anim].time = m_Ani[anim].length;
			m_Ani.Play(anim);
			SetDirectionSign(null);
			m_bIsFront = true;
		}
	}

	public	void SetDirectionSign(string name) {
		if(m_Dir && m_trDirPivot) {
			m_trDirPivot.gameObject.SetActive(false);

			if(!string.IsNullOrEmpty(name)) {
				Vector2 dir = Vector2.zero;
				switch(GetDirection(name)) {
				case LinkDir.Up: dir = Vector2.up; break;
				case LinkDir.Down: dir = Vector2.down; break;
				case LinkDir.Left: dir = Vector2.left; break;
				case LinkDir.Right: dir = Vector2.right; break;
				default:return;
				}

				// Up gives a Z rotation of 90 degrees, Left 180 and Down -90.
				float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
				m_trDirPivot.transform.eulerAngles = Vector3.forward * angle;
				m_trDirPivot.gameObject.SetActive(true);
			}
		}
	}
}
