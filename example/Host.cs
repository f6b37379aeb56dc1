using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Unity player's part: registers the scenes, and turns the typed commands into taps,
/// touches, keys and frames. Each command is followed by one frame.
/// </summary>
public static class Host
{
    public const float FrameTime = 1f / 30f;

    public static void Start(string scene, string boostBannerUrl)
    {
        Engine.quit = false;
        Engine.RegisterScene("Game", () => GameScene.Build(boostBannerUrl));
        Engine.RegisterScene("Develop", DevelopSceneBuilder.Build);
        Engine.LoadScene(scene);
    }

    public static void Run(string command)
    {
        string[] words = command.Trim().Split(' ', 2);
        string arg = (1 < words.Length) ? words[1].Trim() : string.Empty;
        int frames = 1;
        switch (words[0])
        {
            case "click": Click(arg); break;
            case "touch": Touch(arg); break;
            case "release": Engine.LiftFinger(); break;
            case "key": Engine.PressKey(Enum.Parse<KeyCode>(arg)); break;
            case "wait": frames = Math.Max(1, (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / FrameTime)); break;
            case "type": Type(arg); break;
            case "show": Engine.Print(Show()); break;
            case "": break;
            default: Engine.Print("Unknown command: " + command); break;
        }
        for (int i = 0; frames > i; i++)
        {
            Engine.Frame(FrameTime);
        }
    }

    private static void Click(string arg)
    {
        int nth = 1;
        int hash = arg.LastIndexOf(" #", StringComparison.Ordinal);
        if (0 < hash && int.TryParse(arg.Substring(hash + 2), out nth))
        {
            arg = arg.Substring(0, hash);
        }
        List<Selectable> found = Find(arg, true);
        if (0 == found.Count)
        {
            found = Find(arg, false);
        }
        if (nth > found.Count || 1 > nth)
        {
            Engine.Print("No button: " + arg);
            return;
        }
        Selectable target = found[nth - 1];
        if (!target.interactable)
        {
            return;
        }
        if (target is Button button)
        {
            button.onClick.Invoke();
        }
        else if (target is Toggle toggle)
        {
            toggle.isOn = !toggle.isOn;
        }
    }

    private static List<Selectable> Find(string text, bool exact)
    {
        List<Selectable> list = new List<Selectable>();
        foreach (Behaviour behaviour in Engine.Behaviours(null))
        {
            if ((behaviour is Button || behaviour is Toggle) && behaviour.isActiveAndEnabled && (exact && behaviour.name == text || HasText(behaviour.transform, text, exact)))
            {
                list.Add((Selectable)behaviour);
            }
        }
        return list;
    }

    private static bool HasText(Transform t, string text, bool exact)
    {
        Text label = t.GetComponent<Text>();
        if (label && label.isActiveAndEnabled && (exact ? label.text == text : label.text.StartsWith(text, StringComparison.Ordinal)))
        {
            return true;
        }
        foreach (Transform child in t)
        {
            if (HasText(child, text, exact))
            {
                return true;
            }
        }
        return false;
    }

    private static void Touch(string name)
    {
        foreach (Behaviour behaviour in Engine.Behaviours(null))
        {
            if (behaviour is Collider2D && behaviour.isActiveAndEnabled && behaviour.name == name)
            {
                Engine.SetFinger(Camera.main.WorldToScreenPoint(behaviour.transform.position));
                return;
            }
        }
        Engine.Print("Nothing to touch: " + name);
    }

    private static void Type(string arg)
    {
        string[] words = arg.Split(' ', 2);
        foreach (Behaviour behaviour in Engine.Behaviours(null))
        {
            if (behaviour is InputField field && behaviour.isActiveAndEnabled && behaviour.name == words[0])
            {
                field.text = (1 < words.Length) ? words[1] : string.Empty;
                field.onEndEdit.Invoke(field.text);
                return;
            }
        }
        Engine.Print("No field: " + words[0]);
    }

    /// <summary>Every active object, indented, with what the user would see of it.</summary>
    public static string Show()
    {
        StringBuilder builder = new StringBuilder();
        foreach (Transform root in Engine.roots)
        {
            Show(root, 0, builder);
        }
        return builder.ToString().TrimEnd();
    }

    private static void Show(Transform t, int depth, StringBuilder builder)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        builder.Append(' ', depth * 2).Append(t.name);
        Tile tile = t.GetComponent<Tile>();
        if (tile)
        {
            builder.Append(Describe(tile)).Append('\n');
            return;
        }
        foreach (Component c in new Component[] { t.GetComponent<Text>(), t.GetComponent<TextMesh>(), t.GetComponent<Image>(), t.GetComponent<SpriteRenderer>(), t.GetComponent<Selectable>() })
        {
            builder.Append(Describe(c));
        }
        builder.Append('\n');
        foreach (Transform child in t)
        {
            Show(child, depth + 1, builder);
        }
    }

    private static string Describe(Component c)
    {
        switch (c)
        {
            case Text text: return " \"" + text.text + "\"";
            case TextMesh mesh: return " \"" + mesh.text + "\"";
            case Image image: return " " + image.color;
            case SpriteRenderer sprite: return " " + sprite.color;
            case Button button: return button.interactable ? " [button]" : " [button, disabled]";
            case Toggle toggle: return toggle.isOn ? " [on]" : " [off]";
            case Slider slider: return string.Format(CultureInfo.InvariantCulture, " [slider {0:F1}/{1:F0}]", slider.value, slider.maxValue);
            case InputField field: return " [field \"" + field.text + "\"]";
            default: return string.Empty;
        }
    }

    /// <summary>A tile: its line, fill colour, count, arrow and the clip it last played.</summary>
    private static string Describe(Tile tile)
    {
        StringBuilder builder = new StringBuilder();
        if (-1 < tile.lineIndex)
        {
            builder.Append(" line ").Append(tile.lineIndex).Append(' ').Append(tile.transform.Find("Fill").GetComponent<SpriteRenderer>().color);
        }
        Transform count = tile.transform.Find("Count");
        if (count.gameObject.activeSelf)
        {
            builder.Append(" count ").Append(count.GetComponent<TextMesh>().text);
        }
        Transform pivot = tile.transform.Find("DirPivot");
        if (pivot.gameObject.activeSelf)
        {
            int angle = (int)Math.Round(pivot.eulerAngles.z);
            builder.Append(" arrow ").Append(90 == angle ? "Up" : -90 == angle ? "Down" : 0 == angle ? "Right" : "Left");
        }
        AnimationState played = tile.GetComponent<Animation>().lastPlayed;
        if (null != played)
        {
            builder.Append(0 > played.speed ? " played back " : " played ").Append(played.name);
        }
        return builder.ToString();
    }
}
