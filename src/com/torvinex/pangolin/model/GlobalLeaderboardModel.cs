/*
 * Builds leaderboard entries from GameServer.Accounts. The constructor fills the list once without
 * excluding anyone, and after SetupProfileUtilListeners each UserProfileReceived event refills it
 * one frame later without the player's own account.
 */
using System.Collections;
using System.Collections.Generic;
using com.torvinex.pangolin.events;
using GameServerStub;

namespace com.torvinex.pangolin.model
{
    // Distance leaderboard: the server's players, shortest first.
    public class GlobalLeaderboardModel
    {
        public class Entry
        {
            public string Clide, Name, PortraitSprite;
            public long Distance;
        }

        /// <summary>
        /// The same list instance lasts for the model's lifetime; Fill clears and refills it in
        /// place, so anyone holding it sees the change.
        /// </summary>
        public readonly List<Entry> Entries = new List<Entry>();
        readonly IPangolinCoroutineRunner runner;
        EventBus bus;

        public GlobalLeaderboardModel(IPangolinCoroutineRunner runner)
        {
            this.runner = runner;
            Fill(null);
        }

        public void SetupProfileUtilListeners()
        {
            bus = App.Instance.ProfileUtil.CurrentProfileBus;
            bus.AddListener<UserProfileReceived>(OnProfileReceived);
        }

        // Fetched a frame later, as a request would be.
        void OnProfileReceived(UserProfileReceived evt)
        {
            runner.StartProfiledCoroutine("LeaderboardRefresh", Refresh());
        }

        IEnumerator Refresh()
        {
            yield return null;
            Fill(App.Instance.Profile.ServerClide);
        }

        void Fill(string ownClide)
        {
            Entries.Clear();
            foreach (Account account in GameServer.Accounts())
            {
                // Accounts with zero or negative distance are dropped; for example, distances 500,
                // 0 and 200 plus the player's own 300 give entries 200 then 500.
                if (account.Distance > 0 && account.ServerClide != ownClide)
                {
                    Entries.Add(new Entry { Clide = account.ServerClide, Name = account.Name, Distance = account.Distance, PortraitSprite = "Portraits/portrait_0" });
                }
            }
            // List.Sort is not stable, so accounts with equal distance may come out in any order.
            Entries.Sort((a, b) => a.Distance.CompareTo(b.Distance));
        }

        public void Dispose()
        {
            // Does nothing if SetupProfileUtilListeners was never called, since bus is then null.
            bus?.RemoveListener<UserProfileReceived>(OnProfileReceived);
        }
    }
}
