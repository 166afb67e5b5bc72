// Stand-in for Plugin.Settings: the device's preferences, kept in an XML file so that they
// survive a restart of the app. The file lives in the user's local application data unless a
// caller points CrossSettings.Current at a folder of its own.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; set; } = new FileSettings(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Reskin.Soundboard"));
    }

    public class FileSettings : ISettings
    {
        private readonly string _file;

        public FileSettings(string folder)
        {
            Directory.CreateDirectory(folder);
            _file = Path.Combine(folder, "settings.xml");
        }

        public string GetValueOrDefault(string key, string defaultValue) =>
            Read().Elements("value").FirstOrDefault(e => (string)e.Attribute("key") == key)?.Value ?? defaultValue;

        public int GetValueOrDefault(string key, int defaultValue) =>
            int.TryParse(GetValueOrDefault(key, (string)null), out var value) ? value : defaultValue;

        public bool AddOrUpdateValue(string key, string value)
        {
            var root = Read();
            root.Elements("value").Where(e => (string)e.Attribute("key") == key).Remove();
            root.Add(new XElement("value", new XAttribute("key", key), value));
            root.Save(_file);
            return true;
        }

        public bool AddOrUpdateValue(string key, int value) => AddOrUpdateValue(key, value.ToString());

        private XElement Read() => File.Exists(_file) ? XElement.Load(_file) : new XElement("settings");
    }
}

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        int GetValueOrDefault(string key, int defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, int value);
    }
}
