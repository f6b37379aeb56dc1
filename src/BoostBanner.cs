/*
 * Shows a clickable banner image that opens a link, sized to keep a texture's aspect ratio.
 * Initialized records the image width, wires the click to the URL and hides the banner. SetSprite
 * then builds a sprite and derives the height from that width. SetPosition places the banner and
 * shows it again. SetSprite returns false before Initialized or when the texture is null.
 */
using UnityEngine;

public class BoostBanner : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Image  m_Image;
    [SerializeField]
    private UnityEngine.UI.Button m_Btn;

    float           m_fBoostBannerWidth;
    float           m_fBoostBannerHeight;
    public float width
    {
        get => m_fBoostBannerWidth;
    }
    public float height
    {
        get => m_fBoostBannerHeight;
    }
    public bool activeSelf
    {
        get => gameObject.activeSelf;
    }

    bool m_bIsInit = false;
    public void Initialized(string bannerUrl)
    {
        if (m_bIsInit == false)
        {
            if (m_Image)
            {
                // The width is captured once at init time, and every later height is computed from
                // it.
                m_fBoostBannerWidth = m_Image.rectTransform.rect.width;
            }
            if (m_Btn)
            {
                m_Btn.onClick.AddListener(() => { Application.OpenURL(bannerUrl); });
            }
 
            gameObject.SetActive(false);

            m_bIsInit = true;
        }
    }

    public bool SetSprite(Texture2D texture)
    {
        if (m_bIsInit && texture)
        {
            Rect textureRect = new Rect(0, 0, texture.width, texture.height);
            Sprite createSprite = Sprite.Create(texture, textureRect, Vector2.one * 0.5f, 100f);

            m_Image.sprite = createSprite;

            // The height follows the texture's aspect ratio: a 400×200 texture on a 600-wide image
            // gives ratio 0.5 and height 300.
            float ratio = textureRect.height / textureRect.width;
            m_fBoostBannerHeight = m_fBoostBannerWidth * ratio;

            Vector2 sizeDelta       = m_Image.rectTransform.sizeDelta;
            sizeDelta.y             = m_fBoostBannerHeight;
            m_Image.rectTransform.sizeDelta = sizeDelta;

            return true;
        }

        return false;
    }

    public void SetPosition(Vector2 pos)
    {
        if(m_Image)
        {
            m_Image.rectTransform.anchoredPosition = pos;
            gameObject.SetActive(true);
        }
    }
}
