using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Xml;

namespace ValleTec.Core
{
    /// <summary>
    /// A named, typed setting with a default value, declared once with Register as a static field
    /// of the class that uses it.
    /// </summary>
    public class SettingProperty
    {
        private SettingProperty(string name, Type type, object defaultValue, SettingChangedCallback changedCallback, ValidateSettingCallback validateCallback)
        {
            Name = name;
            PropertyType = type;
            DefaultValue = defaultValue;
            ChangedCallback = changedCallback;
            ValidateCallback = validateCallback;
        }

        public string Name { get; private set; }
        public Type PropertyType { get; private set; }
        public object DefaultValue { get; private set; }

        /// <summary>
        /// Called after a new value is stored.
        /// </summary>
        public SettingChangedCallback ChangedCallback { get; private set; }

        /// <summary>
        /// Asked before a value is stored; a false answer rejects the value.
        /// </summary>
        public ValidateSettingCallback ValidateCallback { get; private set; }

        public static SettingProperty Register(string name, Type type, object defaultValue)
        {
            return Register(name, type, defaultValue, null, null);
        }

        public static SettingProperty Register(string name, Type type, object defaultValue, SettingChangedCallback changedCallback, ValidateSettingCallback validateCallback)
        {
            return new SettingProperty(name, type, defaultValue, changedCallback, validateCallback);
        }
    }

    /// <summary>
    /// A dependency property whose value lives in a setting: it starts from the stored setting
    /// and every change is stored back.
    /// </summary>
    public class SettingDependencyProperty
    {
        private SettingDependencyProperty(SettingProperty setting, DependencyProperty property)
        {
            Setting = setting;
            Property = property;
        }

        public SettingProperty Setting { get; private set; }
        public DependencyProperty Property { get; private set; }

        public static SettingDependencyProperty Register(SettingProperty setting, Type ownerType)
        {
            DependencyProperty property = DependencyProperty.Register(setting.Name, setting.PropertyType, ownerType,
                new PropertyMetadata(SettingManager.GetSettingValue(setting), (d, e) => SettingManager.SetSettingValue(setting, e.NewValue)));
            return new SettingDependencyProperty(setting, property);
        }
    }

    /// <summary>
    /// Keeps the settings of a program in Settings.xml in its settings folder, so they persist
    /// between runs. The file is read on first use and written on every change.
    /// </summary>
    public static class SettingManager
    {
        private const string SETTINGS_FILE = "Settings.xml";
        private static readonly object m_Lock = new object();
        private static Dictionary<string, string> m_StoredValues;
        private static Dictionary<string, object> m_Values = new Dictionary<string, object>();
        private static HashSet<string> m_ChangedNames = new HashSet<string>();

        /// <summary>
        /// The folder of this program's settings and reports: ValleTec\&lt;program&gt; in the
        /// user's application data folder. It is created when missing.
        /// </summary>
        public static string GetSettingsFolder()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            string name = entry != null ? entry.GetName().Name : "Shared";
            string folder = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ValleTec"), name);
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// The current value of a setting: the value set in this run, else the stored one, else
        /// the default.
        /// </summary>
        public static object GetSettingValue(SettingProperty property)
        {
            lock (m_Lock)
            {
                object value;
                if (m_Values.TryGetValue(property.Name, out value))
                    return value;

                LoadSettings();
                string text;
                if (m_StoredValues.TryGetValue(property.Name, out text))
                {
                    try
                    {
                        value = FromText(text, property.PropertyType);
                        m_Values[property.Name] = value;
                        return value;
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLine("Invalid stored value for setting {0}, using the default", property.Name);
                        Logger.WriteLine(ex);
                    }
                }
                return property.DefaultValue;
            }
        }

        /// <summary>
        /// Stores a new value for a setting and writes the settings file.
        /// </summary>
        public static void SetSettingValue(SettingProperty property, object value)
        {
            if (property.ValidateCallback != null && !property.ValidateCallback(property, value))
                throw new ArgumentException(string.Format("Invalid value for setting {0}", property.Name));

            lock (m_Lock)
            {
                LoadSettings();
                m_Values[property.Name] = value;
                m_StoredValues[property.Name] = ToText(value);
                m_ChangedNames.Add(property.Name);
                SaveSettings();
            }

            if (property.ChangedCallback != null)
                property.ChangedCallback(property, value);
        }

        private static string ToText(object value)
        {
            if (value == null)
                return null;
            if (value is byte[])
                return Convert.ToBase64String((byte[])value);
            return TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
        }

        private static object FromText(string text, Type type)
        {
            if (text == null)
                return null;
            if (type == typeof(byte[]))
                return Convert.FromBase64String(text);
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }

        private static string SettingsPath
        {
            get { return Path.Combine(GetSettingsFolder(), SETTINGS_FILE); }
        }

        private static void LoadSettings()
        {
            if (m_StoredValues != null)
                return;
            m_StoredValues = ReadSettingsFile(SettingsPath);
        }

        private static Dictionary<string, string> ReadSettingsFile(string path)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            try
            {
                if (!File.Exists(path))
                    return values;
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(path);
                foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    XmlAttribute name = node.Attributes != null ? node.Attributes["Name"] : null;
                    if (name == null)
                        continue;
                    XmlAttribute isNull = node.Attributes["Null"];
                    values[name.Value] = isNull != null ? null : node.InnerText;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Unable to load the settings, using the defaults");
                Logger.WriteLine(ex);
            }
            return values;
        }

        /// <summary>
        /// Writes the file as it is now with the settings changed in this run put over it, so
        /// settings another running program changed meanwhile are kept.
        /// </summary>
        private static void SaveSettings()
        {
            try
            {
                string path = SettingsPath;
                Dictionary<string, string> current = ReadSettingsFile(path);
                foreach (string name in m_ChangedNames)
                    current[name] = m_StoredValues[name];

                XmlDocument doc = new XmlDocument();
                doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
                XmlElement root = doc.CreateElement("Settings");
                doc.AppendChild(root);
                foreach (KeyValuePair<string, string> pair in current)
                {
                    XmlElement node = doc.CreateElement("Setting");
                    node.SetAttribute("Name", pair.Key);
                    if (pair.Value == null)
                        node.SetAttribute("Null", "true");
                    else
                        node.InnerText = pair.Value;
                    root.AppendChild(node);
                }
                doc.Save(path);
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Unable to save the settings");
                Logger.WriteLine(ex);
            }
        }
    }
}
