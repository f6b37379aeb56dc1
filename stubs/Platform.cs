// Stand-in for the Unity engine's platform services: Application (paths, OpenURL and Quit are
// printed), PlayerPrefs (kept in a file under persistentDataPath), Resources (text assets read from
// files under dataPath/Resources, prefabs registered by the host), TextAsset, Debug, WWW (real http,
// https and file fetches), Social (sign-in always succeeds; its screens are printed) and
// SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The folder holding Resources/; the host and the tests set it.</summary>
        public static string dataPath { get; set; } = Environment.CurrentDirectory;

        public static string persistentDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LineGame");

        public static void OpenURL(string url)
        {
            Engine.Print("OpenURL: " + url);
        }

        public static void Quit()
        {
            // Unity's Quit ends the player, but this stub only raises the flag that the host's
            // input loop checks, so code after the call keeps running.
            Engine.Print("Quit");
            Engine.quit = true;
        }
    }

    /// <summary>Every value is kept as text, one "key TAB value" line, in persistentDataPath/PlayerPrefs.txt.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> s_Values = new Dictionary<string, string>();
        private static string s_LoadedFrom;

        private static string file
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, string> values
        {
            get
            {
                if (s_LoadedFrom != file)
                {
                    s_LoadedFrom = file;
                    s_Values.Clear();
                    if (File.Exists(file))
                    {
                        foreach (string line in File.ReadAllLines(file))
                        {
                            int tab = line.IndexOf('\t');
                            if (0 < tab)
                            {
                                s_Values[line.Substring(0, tab)] = line.Substring(tab + 1);
                            }
                        }
                    }
                }
                return s_Values;
            }
        }

        private static void Set(string key, string value)
        {
            values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            StringBuilder builder = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in s_Values)
            {
                builder.Append(pair.Key).Append('\t').Append(pair.Value).Append('\n');
            }
            // Every Set call here rewrites the whole file at once, whereas Unity keeps PlayerPrefs
            // changes in memory until PlayerPrefs.Save or quit.
            File.WriteAllText(file, builder.ToString());
        }

        public static int GetInt(string key, int defaultValue)
        {
            return (values.TryGetValue(key, out string text) && int.TryParse(text, out int value)) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString());
        }

        public static string GetString(string key, string defaultValue)
        {
            return values.TryGetValue(key, out string text) ? text : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
            {
                return Engine.s_Prefabs.TryGetValue(path, out GameObject prefab) ? (T)(Object)prefab : null;
            }
            if (typeof(T) == typeof(TextAsset))
            {
                string folder = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path));
                if (Directory.Exists(folder))
                {
                    foreach (string file in Directory.GetFiles(folder))
                    {
                        if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(path))
                        {
                            return (T)(Object)Read(file);
                        }
                    }
                }
            }
            // Any type other than GameObject and TextAsset gives null in this stub, unlike Unity,
            // which also loads fonts, sprites and other assets from Resources.
            return null;
        }

        /// <summary>One text asset per file of the folder; there are no fonts or sprites (missing art).</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            string folder = Path.Combine(Application.dataPath, "Resources", path);
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(folder))
            {
                string[] files = Directory.GetFiles(folder);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string file in files)
                {
                    list.Add((T)(Object)Read(file));
                }
            }
            return list.ToArray();
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll<Object>(path);
        }

        private static TextAsset Read(string file)
        {
            return new TextAsset() { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Print("Debug: " + message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }
    }

    /// <summary>
    /// Fetches in the background; isDone turns true when the body (or an error) is in. Asking
    /// waits up to one frame's real time (frames here run faster than real time).
    /// </summary>
    public class WWW : IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient();
        private readonly Task<byte[]> m_Task;

        public WWW(string url)
        {
            m_Task = url.StartsWith("file://") ? Task.Run(() => File.ReadAllBytes(new Uri(url).LocalPath)) : s_Client.GetByteArrayAsync(url);
        }

        public bool isDone
        {
            get { return ((IAsyncResult)m_Task).AsyncWaitHandle.WaitOne(33); }
        }

        public byte[] bytes
        {
            get { return m_Task.IsCompletedSuccessfully ? m_Task.Result : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>A PNG body gives a texture of its width and height; anything else gives none.</summary>
        public Texture2D texture
        {
            get
            {
                byte[] data = bytes;
                if (24 > data.Length || 0x89 != data[0] || 'P' != data[1] || 'N' != data[2] || 'G' != data[3])
                {
                    return null;
                }
                // Only the width and height from the PNG header are passed on and no pixels are
                // read, whereas Unity decodes the whole image and also accepts JPG.
                return new Texture2D(BigEndian(data, 16), BigEndian(data, 20));
            }
        }

        private static int BigEndian(byte[] data, int index)
        {
            return (data[index] << 24) | (data[index + 1] << 16) | (data[index + 2] << 8) | data[index + 3];
        }

        /// <summary>
        /// This stub's Dispose does nothing, unlike Unity, which aborts the request and frees it;
        /// the fetch goes on in the background.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class LocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Engine.Print("Signed in");
            callback?.Invoke(true);
        }
    }

    public static class Social
    {
        public static LocalUser localUser { get; } = new LocalUser();

        public static void ShowAchievementsUI()
        {
            Engine.Print("Achievements screen shown");
        }

        public static void ShowLeaderboardUI()
        {
            Engine.Print("Leaderboard screen shown");
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Replaces the scene with the one the host registered under that name.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }
    }
}
