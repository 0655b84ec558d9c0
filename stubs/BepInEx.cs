// Stand-in for BepInEx, the game's mod loader: plugin attributes, BaseUnityPlugin with its logger and
// config, a Chainloader that loads the given plugin types, and config files as `Key = value` lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID;
        public string Name;
        public string Version;

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }
    }

    // Dependencies are not enforced here: the host loads plugins in the order it is given.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public enum DependencyFlags
        {
            HardDependency = 1
        }

        public BepInDependency(string DependencyGUID, DependencyFlags Flags)
        {
        }
    }

    // The host sets the folder that plugin config files go in.
    public static class Paths
    {
        public static string ConfigPath;
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        public ManualLogSource Logger;
        public ConfigFile Config;

        protected BaseUnityPlugin()
        {
            BepInPlugin info = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Logger = new ManualLogSource(info.Name);
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, info.GUID + ".cfg"));
        }
    }

    public class PluginInfo
    {
        public BaseUnityPlugin Instance;
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static Dictionary<string, PluginInfo> PluginInfos = new Dictionary<string, PluginInfo>();

        // Each plugin gets a GameObject of its own; AddComponent runs its Awake.
        public static void Load(params Type[] plugins)
        {
            foreach (Type type in plugins)
            {
                BepInPlugin info = (BepInPlugin)Attribute.GetCustomAttribute(type, typeof(BepInPlugin));
                GameObject host = new GameObject(info.Name);
                PluginInfos[info.GUID] = new PluginInfo { Instance = (BaseUnityPlugin)host.AddComponent(type) };
            }
        }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public string SourceName;

        public ManualLogSource(string sourceName) { SourceName = sourceName; }

        /// <summary>
        /// Writes straight to the console with this prefix, whereas BepInEx hands each message to
        /// its registered log listeners.
        /// </summary>
        public void LogInfo(object data) { Console.WriteLine("[Info: " + SourceName + "] " + data); }

        public void LogError(object data) { Console.WriteLine("[Error: " + SourceName + "] " + data); }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigDefinition
    {
        public string Section;
        public string Key;

        public ConfigDefinition(string section, string key)
        {
            Section = section;
            Key = key;
        }
    }

    public class ConfigDescription
    {
        public string Description;
        public AcceptableValueBase AcceptableValues;

        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null)
        {
            Description = description;
            AcceptableValues = acceptableValues;
        }
    }

    public abstract class AcceptableValueBase
    {
        public abstract object Clamp(object value);
    }

    public class AcceptableValueRange<T> : AcceptableValueBase where T : IComparable
    {
        public T MinValue;
        public T MaxValue;

        /// <summary>
        /// The stub makes no check that minValue is below maxValue, whereas BepInEx throws
        /// ArgumentException when it is not.
        /// </summary>
        public AcceptableValueRange(T minValue, T maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public override object Clamp(object value)
        {
            if (MinValue.CompareTo(value) > 0) return MinValue;
            if (MaxValue.CompareTo(value) < 0) return MaxValue;
            return value;
        }
    }

    public abstract class ConfigEntryBase
    {
        public ConfigDefinition Definition;
        public ConfigDescription Description;
        public Type SettingType;

        public abstract object BoxedValue { get; set; }
    }

    public class ConfigEntry<T> : ConfigEntryBase
    {
        internal ConfigFile file;
        private T value;

        // A new value is clamped to the acceptable values, then the file is saved.
        public T Value
        {
            get { return value; }
            set
            {
                // This stub saves on every assignment, even of an unchanged value, and raises no
                // SettingChanged event. In BepInEx an unchanged value returns early, and a change
                // fires SettingChanged.
                this.value = Description.AcceptableValues != null ? (T)Description.AcceptableValues.Clamp(value) : value;
                file.Save();
            }
        }

        public override object BoxedValue
        {
            get { return Value; }
            set { Value = (T)value; }
        }
    }

    // Entries keep the order they were bound in; a value read from the file is taken when its entry is bound.
    public class ConfigFile : IEnumerable<KeyValuePair<ConfigDefinition, ConfigEntryBase>>
    {
        private readonly string path;
        private readonly Dictionary<string, string> stored = new Dictionary<string, string>();
        private readonly List<ConfigEntryBase> entries = new List<ConfigEntryBase>();

        public ConfigFile(string path)
        {
            this.path = path;
            if (!File.Exists(path)) return;
            string section = "";
            foreach (string line in File.ReadAllLines(path))
            {
                string text = line.Trim();
                int equals = text.IndexOf('=');
                if (text.StartsWith("[") && text.EndsWith("]")) section = text.Substring(1, text.Length - 2);
                else if (equals > 0) stored[section + "/" + text.Substring(0, equals).Trim()] = text.Substring(equals + 1).Trim();
            }
        }

        /// <summary>
        /// Binding the same section and key twice adds a second entry here, whereas BepInEx returns
        /// the entry already bound.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription description)
        {
            ConfigEntry<T> entry = new ConfigEntry<T>
            {
                file = this,
                Definition = new ConfigDefinition(section, key),
                Description = description,
                SettingType = typeof(T)
            };
            entries.Add(entry);
            T value = defaultValue;
            if (stored.TryGetValue(section + "/" + key, out string text))
                value = typeof(T).IsEnum ? (T)Enum.Parse(typeof(T), text)
                    : (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            entry.Value = value;
            return entry;
        }

        internal void Save()
        {
            // Writes only section headers and Key = value lines, whereas BepInEx also writes each
            // entry's description as comment lines above it.
            StringBuilder text = new StringBuilder();
            foreach (IGrouping<string, ConfigEntryBase> section in entries.GroupBy(entry => entry.Definition.Section))
            {
                text.AppendLine("[" + section.Key + "]");
                foreach (ConfigEntryBase entry in section)
                {
                    object value = entry.BoxedValue;
                    string shown = value is bool ? value.ToString().ToLowerInvariant() : Convert.ToString(value, CultureInfo.InvariantCulture);
                    text.AppendLine(entry.Definition.Key + " = " + shown);
                }
                text.AppendLine();
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text.ToString());
        }

        public IEnumerator<KeyValuePair<ConfigDefinition, ConfigEntryBase>> GetEnumerator()
        {
            foreach (ConfigEntryBase entry in entries)
                yield return new KeyValuePair<ConfigDefinition, ConfigEntryBase>(entry.Definition, entry);
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
