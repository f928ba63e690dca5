// Stand-in for the framework's config table cache (FFramework Config/ConfigData): parses the
// tab-separated table text described in README.md into typed rows, cached per config type.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

public class ConfigData
{
}

public static class Config
{
    static Dictionary<Type, Dictionary<string, ConfigData>> _caches = new Dictionary<Type, Dictionary<string, ConfigData>>();

    public static void parseExcelAndCache(string name, string text, Type type)
    {
        _caches[type] = new Dictionary<string, ConfigData>();
        parseExcelAndAddCache(name, text, type);
    }

    public static void parseExcelAndAddCache(string name, string text, Type type)
    {
        if (type == null)
        {
            throw new ArgumentException("no config class for table " + name);
        }
        Dictionary<string, ConfigData> cache;
        if (!_caches.TryGetValue(type, out cache))
        {
            cache = new Dictionary<string, ConfigData>();
            _caches[type] = cache;
        }
        string[] lines = text.Replace("\r", "").Split('\n');
        string[] names = lines[0].Split('\t');
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim().Length == 0)
            {
                continue;
            }
            string[] cells = lines[i].Split('\t');
            ConfigData row = (ConfigData)Activator.CreateInstance(type);
            string id = null;
            for (int j = 0; j < names.Length && j < cells.Length; j++)
            {
                string field = names[j].Trim();
                if (field == "id")
                {
                    id = cells[j].Trim();
                }
                FieldInfo info = type.GetField(field, BindingFlags.Public | BindingFlags.Instance);
                if (info == null)
                {
                    throw new FormatException(name + ": no field " + field + " in " + type.Name);
                }
                if (cells[j].Trim().Length > 0)
                {
                    info.SetValue(row, ParseValue(cells[j].Trim(), info.FieldType));
                }
            }
            cache[id] = row;
        }
    }

    static object ParseValue(string text, Type type)
    {
        if (type.IsArray)
        {
            Type element = type.GetElementType();
            string[] parts = text.Split(element.IsArray ? ';' : ',');
            Array array = Array.CreateInstance(element, parts.Length);
            for (int i = 0; i < parts.Length; i++)
            {
                array.SetValue(ParseValue(parts[i].Trim(), element), i);
            }
            return array;
        }
        if (type.IsEnum)
        {
            return Enum.Parse(type, text);
        }
        if (type == typeof(bool))
        {
            return text == "1" || text.ToLowerInvariant() == "true";
        }
        if (type == typeof(string))
        {
            return text;
        }
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    public static T get<T>(string id) where T : ConfigData
    {
        Dictionary<string, ConfigData> cache;
        ConfigData row;
        if (id != null && _caches.TryGetValue(typeof(T), out cache) && cache.TryGetValue(id, out row))
        {
            return (T)row;
        }
        return null;
    }

    public static void removeExcelCache<T>() where T : ConfigData
    {
        _caches.Remove(typeof(T));
    }
}
