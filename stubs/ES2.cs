// Stand-in for Easy Save 2 (save files): one file per key under Application.persistentDataPath, the value's type on line 1, its JSON after.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class ES2
{
    static string PathOf(string key) => Path.Combine(UnityEngine.Application.persistentDataPath, key);

    public static void Save<T>(T param, string key)
    {
        var path = PathOf(key);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        var type = param == null ? typeof(T) : param.GetType();
        var json = param is JToken token ? token.ToString(Formatting.None) : JsonConvert.SerializeObject(param);
        File.WriteAllText(path, type.AssemblyQualifiedName + "\n" + json);
    }

    public static T Load<T>(string key) => JsonConvert.DeserializeObject<T>(Read(key, out _));

    // Gives back the value as the type it was saved with (a JToken as Newtonsoft parses it, dates included).
    public static object LoadObject(string key)
    {
        var json = Read(key, out var typeName);
        return JsonConvert.DeserializeObject(json, Type.GetType(typeName) ?? typeof(object));
    }

    static string Read(string key, out string typeName)
    {
        var lines = File.ReadAllText(PathOf(key)).Split('\n', 2);
        typeName = lines[0];
        return lines.Length > 1 ? lines[1] : "null";
    }

    public static bool Exists(string key) => File.Exists(PathOf(key));

    public static void Delete(string key)
    {
        if (Exists(key)) File.Delete(PathOf(key));
    }

    // Names of the files in the folder; none when it is missing.
    public static string[] GetFiles(string folder) =>
        Directory.Exists(PathOf(folder)) ? Names(Directory.GetFiles(PathOf(folder))) : new string[0];

    // Names of the subfolders in the folder; none when it is missing.
    public static string[] GetFolders(string folder) =>
        Directory.Exists(PathOf(folder)) ? Names(Directory.GetDirectories(PathOf(folder))) : new string[0];

    static string[] Names(string[] paths) => paths.Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();

    public static void DeleteDefaultFolder()
    {
        var path = UnityEngine.Application.persistentDataPath;
        if (Directory.Exists(path)) Directory.Delete(path, true);
    }
}
