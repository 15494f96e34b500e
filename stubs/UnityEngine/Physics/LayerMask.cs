// Stand-in for Unity's LayerMask: a layer bit mask, and layer names read from ProjectSettings/TagManager.asset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's LayerMask, this stub has no GetMask or LayerToName.
    /// </summary>
    public struct LayerMask
    {
        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        // -1 when no layer has that name.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            return Array.IndexOf(Names, layerName);
        }

        // Used when no TagManager.asset is found.
        private static readonly string[] BuiltIn =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Bandages", "BandageIgnoreAll", "Poles", "PickUpObjects", "Enemies", "Player", "Traps"
        };

        private static string[] names;

        /// <summary>
        /// The names are loaded on the first NameToLayer call and then kept for the whole process,
        /// so a later edit to TagManager.asset is not seen, unlike the Unity Editor, where a
        /// renamed layer takes effect at once.
        /// </summary>
        private static string[] Names
        {
            get
            {
                if (names == null)
                    names = Load();
                return names;
            }
        }

        private static string[] Load()
        {
            string path = FindAsset(AppContext.BaseDirectory) ?? FindAsset(Directory.GetCurrentDirectory());
            var list = new List<string>();
            if (path == null)
            {
                list.AddRange(BuiltIn);
            }
            else
            {
                // The `layers:` list, one "- Name" line per layer from 0; an empty entry is an unnamed layer.
                bool inLayers = false;
                foreach (string raw in File.ReadAllLines(path))
                {
                    string line = raw.Trim();
                    if (!inLayers)
                    {
                        inLayers = line == "layers:";
                        continue;
                    }
                    if (!line.StartsWith("-"))
                        break;
                    list.Add(line.Substring(1).Trim());
                }
            }
            while (list.Count < 32)
                list.Add("");
            return list.ToArray();
        }

        // Walks up from dir to the first folder holding ProjectSettings/TagManager.asset.
        private static string FindAsset(string dir)
        {
            for (var d = string.IsNullOrEmpty(dir) ? null : new DirectoryInfo(dir); d != null; d = d.Parent)
            {
                string path = Path.Combine(d.FullName, "ProjectSettings", "TagManager.asset");
                if (File.Exists(path))
                    return path;
            }
            return null;
        }
    }
}
