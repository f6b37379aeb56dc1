using UnityEngine;

public static class ColorExtension
{
    /// <summary>
    /// The colour of hue index / count at full saturation and brightness, keeping the alpha.
    /// </summary>
    public static Color GetHue(this Color color, int index, int count)
    {
        Color hue = Color.HSVToRGB((0 < count) ? (float)index / count : 0f, 1f, 1f);
        hue.a = color.a;
        return hue;
    }
}
