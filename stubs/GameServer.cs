// Stands in for the game's online server: accounts in <DataPath>/accounts.json, newer configs from <DataPath>/configs.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameServerStub
{
    public class Account
    {
        public string ServerClide, LocalClide, Name, RecoveryCode, Alliance, Profile;
        public bool Banned, Maintenance;
        public long Distance;
    }

    public class ConfigOffer
    {
        public string Type, Version;
        public byte[] Bytes;
    }

    public static class GameServer
    {
        static string DataPath => Environment.GetEnvironmentVariable("PANGOLIN_SERVER") ?? Path.Combine(Application.persistentDataPath, "server");

        static string AccountsFile => Path.Combine(DataPath, "accounts.json");

        public static List<Account> Accounts()
        {
            return File.Exists(AccountsFile) ? JsonConvert.DeserializeObject<List<Account>>(File.ReadAllText(AccountsFile)) : new List<Account>();
        }

        public static void Save(List<Account> accounts)
        {
            Directory.CreateDirectory(DataPath);
            File.WriteAllText(AccountsFile, JsonConvert.SerializeObject(accounts, Formatting.Indented));
        }

        public static Account GetAccount(string serverClide)
        {
            return Accounts().Find(a => a.ServerClide == serverClide);
        }

        // By server id, else by the device's local id; an unknown player gets a new account.
        public static Account Login(string localClide, string serverClide)
        {
            var accounts = Accounts();
            var account = accounts.Find(a => serverClide != null && a.ServerClide == serverClide) ?? accounts.Find(a => a.LocalClide == localClide);
            if (account == null)
            {
                string id = Guid.NewGuid().ToString("N");
                accounts.Add(account = new Account { ServerClide = "S" + id.Substring(0, 12), LocalClide = localClide, RecoveryCode = id.Substring(12, 8).ToUpperInvariant() });
                Save(accounts);
            }
            return account;
        }

        // Keeps the profile as the account's last one (not for a banned account); answers with the account.
        public static Account SendProfile(string serverClide, string profileJson)
        {
            var accounts = Accounts();
            var account = accounts.Find(a => a.ServerClide == serverClide);
            if (account != null && !account.Banned)
            {
                account.Profile = profileJson;
                account.Name = (string)JObject.Parse(profileJson)["Name"];
                Save(accounts);
            }
            return account;
        }

        public static string RecoverAccount(string code)
        {
            return Accounts().Find(a => string.Equals(a.RecoveryCode, code?.Trim(), StringComparison.OrdinalIgnoreCase))?.ServerClide;
        }

        // configs/<type>.bytes offered when configs/<type>.version is newer than the client's.
        public static List<ConfigOffer> GetNewerConfigs(string gameVersion, string langVersion)
        {
            var offers = new List<ConfigOffer>();
            foreach (var (type, have) in new[] { ("GameConfig", gameVersion), ("LangConfig", langVersion) })
            {
                string path = Path.Combine(DataPath, "configs", type);
                if (File.Exists(path + ".bytes") && File.Exists(path + ".version"))
                {
                    string version = File.ReadAllText(path + ".version").Trim();
                    if (V(version) > V(have))
                    {
                        offers.Add(new ConfigOffer { Type = type, Version = version, Bytes = File.ReadAllBytes(path + ".bytes") });
                    }
                }
            }
            return offers;
        }

        static Version V(string v)
        {
            return Version.TryParse(v != null && v.Contains('.') ? v : v + ".0", out var version) ? version : new Version();
        }
    }
}
