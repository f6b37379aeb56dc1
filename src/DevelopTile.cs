/*
 * A tile that gets its SpriteRenderer in Awake, or earlier through Initialized, so that it can be
 * scaled to a target size.
 */
using UnityEngine;

public class DevelopTile : TileBase
{
    protected  SpriteRenderer m_spRenderer;
    public bool isInit
    {
        get => m_spRenderer;
    }

    private void Awake()
    {
        if(!isInit)
        {
            Initialized();
        }
    }
    public  void Initialized()
    {
        if (isInit == false && m_spRenderer == null)
        {
            m_spRenderer = GetComponent<SpriteRenderer>();
        }
    }
    public void SetSize(float size)
    {
        if (isInit)
        {
            // The scale is uniform and based on the sprite's width: size 2 on a sprite 0.5 wide
            // gives scale 4.
            float ratio = size / m_spRenderer.size.x;
            transform.localScale = new Vector3(ratio, ratio, 1f);
        }
    }
}
