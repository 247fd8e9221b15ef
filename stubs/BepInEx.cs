// Stand-in for BepInEx, the plug-in loader, which is not served: the plug-in attributes, BaseUnityPlugin with
// its config file, the config folder, a chainloader that loads plug-in classes in dependency order, and config
// files in BepInEx's text format ([section], ## description, key = value). There is no in-game settings menu, so a
// description's tags are not kept.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }

        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public enum DependencyFlags { HardDependency = 1 }

        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency)
        {
            this.DependencyGUID = DependencyGUID;
        }

        public string DependencyGUID { get; }
    }

    public static class Paths
    {
        // The game's folder; the host sets it before loading the plug-ins.
        public static string GameRootPath { get; set; } = Directory.GetCurrentDirectory();
        public static string ConfigPath => Path.Combine(GameRootPath, "BepInEx", "config");
    }

    public class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, GetType().GetCustomAttribute<BepInPlugin>().GUID + ".cfg"));
        }

        public ConfigFile Config { get; }
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static GameObject ManagerObject { get; } = new GameObject("BepInEx_Manager");

        // Loads the plug-in classes of the given assemblies, each after the loaded plug-ins it depends on, and
        // adds each to the manager object, which runs its Awake.
        public static void Start(params Assembly[] assemblies)
        {
            List<Type> waiting = assemblies.SelectMany(a => a.GetTypes()).Where(t => t.IsDefined(typeof(BepInPlugin))).ToList();
            while (waiting.Count > 0)
            {
                Type next = waiting.First(t => t.GetCustomAttributes<BepInDependency>()
                    .All(d => !waiting.Any(w => w.GetCustomAttribute<BepInPlugin>().GUID == d.DependencyGUID)));
                waiting.Remove(next);
                BepInPlugin info = next.GetCustomAttribute<BepInPlugin>();
                Console.WriteLine($"[Info   :   BepInEx] Loading [{info.Name} {info.Version}]");
                ManagerObject.AddComponent(next);
            }
        }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        readonly string path;
        // Every setting of the file, read from it or bound: the text of its value and its description.
        readonly Dictionary<(string Section, string Key), (string Text, string Description)> settings = new();

        public ConfigFile(string path)
        {
            this.path = path;
            if (!File.Exists(path)) return;
            string section = "", description = null;
            foreach (string line in File.ReadLines(path).Select(l => l.Trim()))
            {
                if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2);
                else if (line.StartsWith("## ")) description = line.Substring(3);
                else if (!line.StartsWith("#") && line.IndexOf('=') is int i && i > 0)
                {
                    settings[(section, line.Substring(0, i).Trim())] = (line.Substring(i + 1).Trim(), description ?? "");
                    description = null;
                }
            }
        }

        // The value saved in the file, else the default, which is then written to the file.
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription)
        {
            ConfigEntry<T> entry = new ConfigEntry<T>(this, section, key, configDescription);
            entry.Value = settings.TryGetValue((section, key), out var saved)
                ? (T)Convert.ChangeType(saved.Text, typeof(T), CultureInfo.InvariantCulture)
                : defaultValue;
            return entry;
        }

        internal void Set(string section, string key, object value, string description)
        {
            string text = value is bool ? value.ToString().ToLowerInvariant() : Convert.ToString(value, CultureInfo.InvariantCulture);
            if (settings.TryGetValue((section, key), out var saved) && saved == (text, description)) return;
            settings[(section, key)] = (text, description);
            Save();
        }

        public void Save()
        {
            StringBuilder file = new StringBuilder();
            foreach (var section in settings.GroupBy(s => s.Key.Section).OrderBy(g => g.Key, StringComparer.Ordinal))
            {
                file.Append($"[{section.Key}]\n\n");
                foreach (var setting in section.OrderBy(s => s.Key.Key, StringComparer.Ordinal))
                {
                    if (setting.Value.Description != "") file.Append($"## {setting.Value.Description}\n");
                    file.Append($"{setting.Key.Key} = {setting.Value.Text}\n\n");
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, file.ToString());
        }
    }

    public class ConfigEntry<T>
    {
        readonly ConfigFile file;
        readonly string section, key;
        T value;

        internal ConfigEntry(ConfigFile file, string section, string key, ConfigDescription description)
        {
            this.file = file;
            this.section = section;
            this.key = key;
            Description = description;
        }

        public ConfigDescription Description { get; }

        public T Value
        {
            get => value;
            set
            {
                this.value = value;
                file.Set(section, key, value, Description.Description);
            }
        }
    }

    public abstract class AcceptableValueBase { }

    public class ConfigDescription
    {
        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null, params object[] tags)
        {
            Description = description;
        }

        public string Description { get; }
    }
}
