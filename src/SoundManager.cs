using UnityEngine;

/// <summary>
/// Keeps the mute state of the effect sounds in PlayerPrefs and silences them through the
/// AudioListener volume. Made on first use, reading the saved state.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public enum SoundType
    {
        Effect
    }

    private const string MUTE_EFFECT_KEY = "Mute Effect Sound";

    private static SoundManager s_Instance = null;

    private bool m_bIsMuteEffectSound = false;

    public static SoundManager Instance
    {
        get
        {
            if (!s_Instance)
            {
                s_Instance = new GameObject("SoundManager").AddComponent<SoundManager>();
                s_Instance.SetMute(SoundType.Effect, 0 < PlayerPrefs.GetInt(MUTE_EFFECT_KEY, 0));
            }
            return s_Instance;
        }
    }

    public bool isMuteEffectSound
    {
        get { return m_bIsMuteEffectSound; }
    }

    public void SetMute(SoundType type, bool isMute)
    {
        if (SoundType.Effect == type)
        {
            m_bIsMuteEffectSound = isMute;
            PlayerPrefs.SetInt(MUTE_EFFECT_KEY, isMute ? 1 : 0);
            AudioListener.volume = isMute ? 0f : 1f;
        }
    }
}
