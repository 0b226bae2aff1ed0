// Stand-in for the game engine's platform services: Input, Debug, PlayerPrefs, Application, written from the
// game's calls. Input is set by the start (Engine.SetPointer, Engine.PressKey); saved values go to a file when
// the start names one (PlayerPrefs.FilePath).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static Vector3 pendingPosition;
        internal static bool pendingHeld;
        private static bool held;
        private static bool pressed;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// Both mouse queries answer only for button 0 in this stub and give false for any other
        /// button, while Unity reports the right and middle buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
        public static bool GetMouseButton(int button) => button == 0 && held;

        /// <summary>Takes the state the start set since the last frame; true on a press.</summary>
        internal static bool BeginFrame()
        {
            keysDown.Clear();
            keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();
            pressed = pendingHeld && !held;
            held = pendingHeld;
            mousePosition = pendingPosition;
            return pressed;
        }

        internal static void Clear()
        {
            pendingKeys.Clear();
            keysDown.Clear();
            pendingHeld = held = pressed = false;
            pendingPosition = mousePosition = Vector3.zero;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Fixed at true in this stub, whereas Unity gives false in a player built without the
        /// development option.
        /// </summary>
        public static bool isDebugBuild => true;

        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));

        public static void LogError(object message)
        {
            Engine.Errors.Add(message?.ToString());
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Engine.Errors.Add(exception.ToString());
            Console.WriteLine("Exception: " + exception);
        }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private static string filePath;

        /// <summary>Not engine API: the file that keeps saved values between launches; setting it loads it.</summary>
        public static string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                values.Clear();
                if (filePath != null && File.Exists(filePath))
                {
                    foreach (var line in File.ReadAllLines(filePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0)
                        {
                            values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                    }
                }
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value) => values[key] = value.ToString();

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static void SetString(string key, string value) => values[key] = value ?? "";
        public static void DeleteAll() => values.Clear();

        public static void Save()
        {
            if (filePath != null)
            {
                File.WriteAllLines(filePath, values.Select(p => p.Key + "\t" + p.Value.Replace("\n", " ")));
            }
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android,
        IPhonePlayer
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        private static bool quitting;

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>There is no editor here: the game is always playing.</summary>
        public static bool isPlaying => true;

        /// <summary>
        /// Only prints the address in this stub, whereas Unity asks the system to open it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("Application::OpenURL::" + url);
        }

        /// <summary>Sends OnApplicationQuit, saves PlayerPrefs and ends the start's run; a second call does nothing.</summary>
        public static void Quit()
        {
            if (quitting)
            {
                return;
            }
            quitting = true;
            Engine.Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
            Engine.HasQuit = true;
        }

        internal static void Clear()
        {
            quitting = false;
            platform = RuntimePlatform.LinuxPlayer;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }
}
