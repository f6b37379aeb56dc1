// Stand-in for the Unity engine's scene components and devices: renderers, text meshes, fonts,
// sprites and textures (no art: nothing is drawn), Animation (records the clip played), 2D box
// colliders and Physics2D.Raycast, the orthographic main camera, Screen, Time, Input (the host
// sets the finger and keys) and audio (a sound played is printed as one line).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
    }

    public class Font : Object
    {
        public Material material;
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // pivot and pixelsPerUnit are ignored here, so a sprite keeps only its texture and
            // rect; Unity uses both to size and place the sprite.
            return new Sprite() { texture = texture, rect = rect };
        }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
        public bool flipX;
        public bool flipY;
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Font font;
        public Color color = Color.white;
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1f;
        public float time;
        public float length = 1f;
    }

    /// <summary>No clips exist (missing art): a state is made for any clip name, and Play records it.</summary>
    public class Animation : Behaviour
    {
        private Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

        /// <summary>The clip last played, with its speed (negative: played back); not Unity's API, read by the host.</summary>
        public AnimationState lastPlayed { get; private set; }

        public AnimationState this[string name]
        {
            get
            {
                if (!m_States.TryGetValue(name, out AnimationState state))
                {
                    state = new AnimationState() { name = name };
                    m_States.Add(name, state);
                }
                return state;
            }
        }

        public bool Play(string animation)
        {
            lastPlayed = this[animation];
            return true;
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;

        public Transform transform
        {
            get { return collider ? collider.transform : null; }
        }
    }

    public static class Physics2D
    {
        /// <summary>The nearest active box collider (size times scale, centred on its object) that the ray segment touches.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            RaycastHit2D hit = new RaycastHit2D();
            float best = float.MaxValue;
            foreach (Behaviour behaviour in Engine.Behaviours(null))
            {
                if (behaviour is BoxCollider2D box && box.isActiveAndEnabled)
                {
                    Vector3 scale = box.transform.lossyScale;
                    Vector2 centre = (Vector2)box.transform.position + new Vector2(box.offset.x * scale.x, box.offset.y * scale.y);
                    Vector2 half = new Vector2(Math.Abs(box.size.x * scale.x), Math.Abs(box.size.y * scale.y)) * 0.5f;
                    float enter = 0f;
                    // enter and exit count in lengths of direction, so distance is in world units
                    // only for a unit direction, whereas Unity normalises direction; box rotation
                    // and layers are ignored here.
                    float exit = distance;
                    if (Slab(origin.x - centre.x, direction.x, half.x, ref enter, ref exit) && Slab(origin.y - centre.y, direction.y, half.y, ref enter, ref exit) && enter < best)
                    {
                        best = enter;
                        hit = new RaycastHit2D() { collider = box, distance = enter };
                    }
                }
            }
            return hit;
        }

        private static bool Slab(float start, float dir, float half, ref float enter, ref float exit)
        {
            if (0f == dir)
            {
                return Math.Abs(start) <= half;
            }
            float t1 = (-half - start) / dir;
            float t2 = (half - start) / dir;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }
    }

    /// <summary>An orthographic camera: orthographicSize is half the screen's height in world units.</summary>
    public class Camera : Behaviour
    {
        private static Camera s_Main;

        public float orthographicSize = 5f;

        public Camera()
        {
            // Camera.main here is the last camera constructed, whatever its tag or enabled state;
            // Unity returns the first enabled camera tagged MainCamera.
            s_Main = this;
        }

        public static Camera main
        {
            get { return s_Main ? s_Main : null; }
        }

        private float unitsPerPixel
        {
            get { return orthographicSize * 2f / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            // The z given is passed through as world z, and camera rotation and viewport are
            // ignored; in Unity z is the distance in front of the camera.
            return new Vector3(eye.x + (position.x - Screen.width * 0.5f) * unitsPerPixel, eye.y + (position.y - Screen.height * 0.5f) * unitsPerPixel, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3((position.x - eye.x) / unitsPerPixel + Screen.width * 0.5f, (position.y - eye.y) / unitsPerPixel + Screen.height * 0.5f, position.z);
        }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>One finger (mouse button 0) and the keys pressed this frame, set by the host through Engine.</summary>
    public static class Input
    {
        internal static bool s_Held;
        internal static bool s_Down;
        internal static bool s_Up;
        internal static Vector2 s_Position;
        internal static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition
        {
            get { return s_Position; }
        }

        public static bool GetMouseButton(int button)
        {
            return 0 == button && s_Held;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return 0 == button && s_Down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return 0 == button && s_Up;
        }

        public static Touch GetTouch(int index)
        {
            // index is ignored and the one finger's position returned; Unity throws for an index
            // not below touchCount.
            return new Touch() { position = s_Position };
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Keys.Contains(key);
        }

        internal static void EndFrame()
        {
            s_Down = false;
            s_Up = false;
            s_Keys.Clear();
        }
    }

    public class AudioListener : Behaviour
    {
        /// <summary>0 silences every sound.</summary>
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public void Play()
        {
            if (0f < AudioListener.volume)
            {
                Engine.Print("Sound: " + name);
            }
        }
    }
}
