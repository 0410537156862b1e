/*
 * Register marks local notifications as authorized. RescheduleAll is a coroutine: it clears the
 * schedule, waits a frame, then schedules one notification for when the keys are back at the
 * maximum. Service drops notifications whose time has passed and saves only if it removed any.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using NotificationsStub;

namespace com.torvinex.notification
{
    public static class Notifications
    {
        public static void Register()
        {
            LocalNotifications.Authorized = true;
        }
    }

    public static class PangolinNotifications
    {
        // Replaces what is scheduled with the time the fuel tank is full again.
        public static IEnumerator RescheduleAll()
        {
            LocalNotifications.Save(new List<LocalNotification>());
            yield return null;
            if (LocalNotifications.Authorized && App.HasProfile)
            {
                PlayerResources resources = App.Instance.Profile.Resources;
                GlobalConfig global = GameConfigHandler.Instance.Data.GlobalConfig;
                int missing = global.MaxKeys - resources.Get(PlayerResources.KeyType);
                if (missing > 0 && resources.NextKeyMs > 0)
                {
                    // NextKeyMs is taken as the Unix time in ms of the next key, and each further
                    // missing key adds one refresh period. With MaxKeys 5, 2 keys held and a 600 s
                    // refresh, that is NextKeyMs + 2 × 600,000 ms. The 1000L keeps the product in
                    // long.
                    DateTime full = DateTimeOffset.FromUnixTimeMilliseconds(resources.NextKeyMs + (missing - 1) * global.KeyRefreshSeconds * 1000L).UtcDateTime;
                    var list = new List<LocalNotification> { new LocalNotification { Id = "fuel", Body = Lang.Tran("notification-fuel", "Your tank is full - time to race!"), FireTimeUtc = full } };
                    LocalNotifications.Save(list);
                }
            }
        }

        // In the menu, notifications that came due are cleared.
        public static void Service()
        {
            var list = LocalNotifications.Scheduled();
            if (list.RemoveAll(n => n.FireTimeUtc <= ServerTime.Instance.GetCurrentTime()) > 0)
            {
                LocalNotifications.Save(list);
            }
        }
    }
}
