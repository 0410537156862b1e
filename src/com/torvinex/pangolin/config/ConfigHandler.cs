/*
 * Builds T from the baked resource, or from the cache file instead when that file exists, and
 * keeps an MD5 hex Checksum of whichever bytes were used. Apply rewrites the cache, reloads and
 * raises ConfigChanged. After DeleteCached, the next Reload uses the baked bytes again.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

namespace com.torvinex.pangolin.config
{
    // Shared by GameConfigHandler and LangConfigHandler: the cached config when there is one, else the baked one.
    public abstract class ConfigHandler<T> where T : raksha.RakshaRoot, new()
    {
        private readonly string name;

        public T Data { get; private set; }
        public T BakedConfig { get; private set; }
        public string Checksum { get; private set; }

        public event Action ConfigChanged;

        protected ConfigHandler(string name)
        {
            // Set before Reload, which builds the resource and cache paths from it.
            this.name = name;
            Reload();
        }

        public string GetCachePath()
        {
            return Path.Combine(Application.persistentDataPath, name + ".bytes");
        }

        public void DeleteCached()
        {
            File.Delete(GetCachePath());
        }

        public void Reload()
        {
            byte[] baked = Resources.Load<TextAsset>(name).bytes;
            BakedConfig = new T();
            BakedConfig.Read(baked);
            byte[] bytes = baked;
            // Without a cache, Data and BakedConfig are the same object.
            Data = BakedConfig;
            if (File.Exists(GetCachePath()))
            {
                bytes = File.ReadAllBytes(GetCachePath());
                Data = new T();
                Data.Read(bytes);
            }
            Checksum = Convert.ToHexString(MD5.HashData(bytes));
        }

        // Caches a config the server sent and makes it the running one.
        public void Apply(byte[] bytes)
        {
            File.WriteAllBytes(GetCachePath(), bytes);
            Reload();
            // Raised after Reload so handlers read the new Data.
            ConfigChanged?.Invoke();
        }
    }
}
