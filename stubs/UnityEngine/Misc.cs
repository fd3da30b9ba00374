// Stand-in for the Unity engine: Camera, Debug, PlayerPrefs, Application and the engine's
// exceptions and attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// The first Camera on an active object tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get {
                foreach (Camera camera in Object.FindObjectsOfType<Camera>()) {
                    if (camera.tag == "MainCamera") {
                        return camera;
                    }
                }
                return null;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object aMessage)
        {
            Console.WriteLine(aMessage);
        }

        public static void LogException(Exception aException)
        {
            Console.WriteLine(aException);
        }
    }

    /// <summary>
    /// Kept in memory; Save writes them to a file in the working directory that the next run reads
    /// back.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string FILE = "PlayerPrefs.txt";
        private static readonly Dictionary<string, string> sValues = new Dictionary<string, string>();

        static PlayerPrefs()
        {
            if (File.Exists(FILE)) {
                foreach (string line in File.ReadAllLines(FILE)) {
                    string[] pair = line.Split('\t');
                    sValues[Uri.UnescapeDataString(pair[0])] = Uri.UnescapeDataString(pair[1]);
                }
            }
        }

        public static string GetString(string aKey, string aDefault = "")
        {
            return sValues.TryGetValue(aKey, out string value) ? value : aDefault;
        }

        public static void SetString(string aKey, string aValue)
        {
            sValues[aKey] = aValue;
        }

        public static void DeleteAll()
        {
            sValues.Clear();
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in sValues) {
                lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value));
            }
            File.WriteAllLines(FILE, lines);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Loads the level of that name from Engine.Levels at the end of the frame.
        /// </summary>
        public static void LoadLevelAsync(string aName)
        {
            Engine.loadLevel(aName);
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string aMessage) : base(aMessage) { }
    }

    public class MissingComponentException : Exception
    {
        public MissingComponentException(string aMessage) : base(aMessage) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float aMin, float aMax) { min = aMin; max = aMax; }
    }
}
