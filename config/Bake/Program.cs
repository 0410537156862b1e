// Bakes config/game/*.json and config/lang/*.json (merged, arrays concatenated) into Resources/*.bytes.
using System;
using System.IO;
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.sharedlang;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

static class Program
{
    static void Main()
    {
        Bake<GameConfig>("game");
        Bake<LangConfig>("lang");
    }

    // Requirements name their class with "$type".
    static void Bake<T>(string folder) where T : raksha.RakshaRoot
    {
        var merged = new JObject();
        // Files merge in ordinal name order: a later file's scalars override earlier ones, nested
        // objects merge and arrays append.
        foreach (string file in Directory.GetFiles("config/" + folder, "*.json").OrderBy(f => f, StringComparer.Ordinal))
        {
            merged.Merge(JObject.Parse(File.ReadAllText(file)), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Concat });
        }
        // With Auto, a "$type" property chooses the class to build in place of the member's
        // declared type.
        var serializer = JsonSerializer.Create(new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
        // The file is named after the root type, e.g. Resources/GameConfig.bytes.
        string target = "Resources/" + typeof(T).Name + ".bytes";
        File.WriteAllBytes(target, merged.ToObject<T>(serializer).ToBytes());
        Console.WriteLine("Wrote " + target);
    }
}
