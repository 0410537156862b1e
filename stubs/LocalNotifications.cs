// Stands in for the OS local notifications: what is scheduled is kept in <persistentDataPath>/notifications.json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace NotificationsStub
{
    public class LocalNotification
    {
        public string Id, Body;
        public DateTime FireTimeUtc;
    }

    public static class LocalNotifications
    {
        public static bool Authorized;

        static string FilePath => Path.Combine(Application.persistentDataPath, "notifications.json");

        public static List<LocalNotification> Scheduled()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<List<LocalNotification>>(File.ReadAllText(FilePath)) : new List<LocalNotification>();
        }

        public static void Save(List<LocalNotification> list)
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(list));
        }
    }
}
