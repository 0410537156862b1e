/*
 * Lazily creates one shared handler for the "GameConfig" resource, baked or cached, and exposes
 * shortcuts into its Data.
 */
using System;

namespace com.torvinex.pangolin.config
{
    public class GameConfigHandler : ConfigHandler<GameConfig>
    {
        private static GameConfigHandler instance;

        public static GameConfigHandler Instance
        {
            get { return instance ?? (instance = new GameConfigHandler()); }
        }

        private GameConfigHandler()
            : base("GameConfig")
        {
        }

        public GlobalConfig GlobalConfig
        {
            get { return Data.GlobalConfig; }
        }

        public BalanceConstants BalanceConstants
        {
            get { return Data.BalanceConstants; }
        }

        // Rooms are listed by tier; tiers past the last get the last.
        public LeagueRoomTemplate GetLeagueRoom(int tier)
        {
            // Clamping sends tier -2 to index 0, and tier 9 with 4 rooms to index 3. An empty
            // LeagueRoomDatabase makes the bound -1, and Math.Clamp throws.
            return Data.LeagueRoomDatabase[Math.Clamp(tier, 0, Data.LeagueRoomDatabase.Length - 1)];
        }
    }
}
