/*
 * A world-space line marker made of a resizable sprite and an optional text label. Awake puts the
 * label's mesh one sorting step above the sprite so the text draws on top of it.
 */
using UnityEngine;

public class DevelopLine : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer  m_spRenderer;
    [SerializeField]
    private MeshRenderer    m_MeshRenderer;
    [SerializeField]
    private TextMesh        m_Text;

    private void Awake()
    {
        if(m_spRenderer && m_MeshRenderer)
        {
            m_MeshRenderer.sortingOrder = m_spRenderer.sortingOrder + 1;
        }
    }

    public void SetPosition(Vector2 pos, Vector2 offset)
    {
        transform.position = pos + offset;

        if (m_Text)
        {
            // The label sits twice as far from pos as the line does: with offset (0,1) the line is
            // at pos+(0,1) and the text at pos+(0,2).
            m_Text.transform.position = pos + (offset * 2f);
        }
    }
    public void SetScale(float ratio)
    {
        transform.localScale = new Vector3(ratio, ratio, 1f);
    }
    public void SetSize(Vector2 size)
    {
        if (m_spRenderer)
        {
            m_spRenderer.size = size;
        }
    }
    public string text
    {
        set
        {
            if(m_Text)
            {
                m_Text.text = value;
            }
        }
    }
    public bool isOnText
    {
        set
        {
            if(m_Text)
            {
                m_Text.gameObject.SetActive(value);
            }
        }
    }
    public void SetColor(Color color)
    {
        if(m_spRenderer)
        {
            m_spRenderer.color = color;
        }
    }
}
