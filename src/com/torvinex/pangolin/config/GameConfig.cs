/*
 * Root of the game config: the version strings checked by AppConfig, six nested settings objects,
 * and one template array per kind, from shop items to drones. ConfigHandler builds it with new()
 * and fills it through Read on the base type, and ReadKey maps each key to its field. Write emits
 * every field under the same keys in ascending order. The Get…ById methods search the arrays
 * linearly by id, and DeepLinkTemplate and EventTemplate resolve their references through two of
 * them. Neither ReadKey nor Write uses key 9.
 */
using System;

namespace com.torvinex.pangolin.config
{
	public class GameConfig : raksha.RakshaRoot
    {
        /// <summary>
        /// Read and written as text only; nothing in this type compares or parses it.
        /// </summary>
        public string version = string.Empty;
        /// <summary>
        /// These two bounds are what AppConfig.IsConfigCompatibleWithApp compares against its
        /// Version. An empty string leaves that side open, and a malformed one makes the check
        /// throw.
        /// </summary>
        public string minimumClientVersion = string.Empty;
        public string maximumClientVersion = string.Empty;
        /// <summary>
        /// The settings objects have no initializer, so each stays null when its key is missing
        /// from the data. GameConfigHandler's GlobalConfig and BalanceConstants shortcuts pass such
        /// a null straight through.
        /// </summary>
        public SystemConfig SystemConfig;
        public GlobalConfig GlobalConfig;
        public NewsConfig NewsConfig;
        public NameConfig NameConfig;
        public NetworkConfig NetworkConfig;
        public BalanceConstants BalanceConstants;
        /// <summary>
        /// The arrays start empty rather than null, so lookups on a config that lacks a key return
        /// null instead of throwing.
        /// </summary>
        public ShopItemTemplate[] ShopItemDatabase = new ShopItemTemplate[0];
        public ChestTemplate[] ChestDatabase = new ChestTemplate[0];
        public EventTemplate[] EventDatabase = new EventTemplate[0];
        public TutorialPhaseTemplate[] TutorialPhaseDatabase = new TutorialPhaseTemplate[0];
        /// <summary>
        /// RaceBoostTemplates, PlayerLevelDatabase and LeagueRoomDatabase have no lookup by id
        /// here. GameConfigHandler indexes LeagueRoomDatabase by tier instead.
        /// </summary>
        public RaceBoostTemplate[] RaceBoostTemplates = new RaceBoostTemplate[0];
        public PlayerLevelTemplate[] PlayerLevelDatabase = new PlayerLevelTemplate[0];
        public MissionTemplate[] MissionDatabase = new MissionTemplate[0];
        public DeepLinkTemplate[] DeepLinkDatabase = new DeepLinkTemplate[0];
        public LeagueRoomTemplate[] LeagueRoomDatabase = new LeagueRoomTemplate[0];
        public PlayerVehicleTemplate[] PlayerVehicleDatabase = new PlayerVehicleTemplate[0];
        public VehicleTemplate[] NpcVehicleDatabase = new VehicleTemplate[0];
        public WeaponTemplate[] WeaponDatabase = new WeaponTemplate[0];
        public ZoneTemplate[] ZoneDatabase = new ZoneTemplate[0];
        public ObstacleTemplate[] ObstacleDatabase = new ObstacleTemplate[0];
        public ObstacleSequenceTemplate[] ObstacleSequenceDatabase = new ObstacleSequenceTemplate[0];
        public MoveSequenceTemplate[] MoveSequenceDatabase = new MoveSequenceTemplate[0];
        public BuffTemplate[] BuffDatabase = new BuffTemplate[0];
        public PlayerBuffTemplate[] PlayerBuffDatabase = new PlayerBuffTemplate[0];
        public LootTableTemplate[] LootTableDatabase = new LootTableTemplate[0];
        public PickupTemplate[] PickupDatabase = new PickupTemplate[0];
        public DroneTemplate[] DroneDatabase = new DroneTemplate[0];

        /// <summary>
        /// This is the parameterless constructor that ConfigHandler's new() constraint calls before
        /// Read.
        /// </summary>
        public GameConfig()
        {
        }

        /// <summary>
        /// Matches on Id, not id. Like every lookup below, it returns the first match or null, so a
        /// duplicate id further on is never returned.
        /// </summary>
        public ShopItemTemplate GetShopItemById(string id)
        {
            return Array.Find(ShopItemDatabase, o => o.Id == id);
        }

        /// <summary>
        /// Used by DeepLinkTemplate.reward to resolve reward_id.
        /// </summary>
        public ChestTemplate GetChestDatabaseById(string id)
        {
            return Array.Find(ChestDatabase, o => o.id == id);
        }

        public EventTemplate GetEventDatabaseById(string id)
        {
            return Array.Find(EventDatabase, o => o.id == id);
        }

        /// <summary>
        /// Used by EventTemplate.Mission to resolve Mission_id.
        /// </summary>
        public MissionTemplate GetMissionDatabaseById(string id)
        {
            return Array.Find(MissionDatabase, o => o.id == id);
        }

        public DeepLinkTemplate GetDeepLinkDatabaseById(string id)
        {
            return Array.Find(DeepLinkDatabase, o => o.id == id);
        }

        public PlayerVehicleTemplate GetPlayerVehicleDatabaseById(string id)
        {
            return Array.Find(PlayerVehicleDatabase, o => o.id == id);
        }

        public VehicleTemplate GetNpcVehicleDatabaseById(string id)
        {
            return Array.Find(NpcVehicleDatabase, o => o.id == id);
        }

        /// <summary>
        /// Ids are compared with string ==, which is ordinal and case-sensitive, so "Laser" and
        /// "laser" are different ids.
        /// </summary>
        public WeaponTemplate GetWeaponDatabaseById(string id)
        {
            return Array.Find(WeaponDatabase, o => o.id == id);
        }

        public ZoneTemplate GetZoneDatabaseById(string id)
        {
            return Array.Find(ZoneDatabase, o => o.id == id);
        }

        public ObstacleTemplate GetObstacleDatabaseById(string id)
        {
            return Array.Find(ObstacleDatabase, o => o.id == id);
        }

        public ObstacleSequenceTemplate GetObstacleSequenceDatabaseById(string id)
        {
            return Array.Find(ObstacleSequenceDatabase, o => o.id == id);
        }

        public MoveSequenceTemplate GetMoveSequenceDatabaseById(string id)
        {
            return Array.Find(MoveSequenceDatabase, o => o.id == id);
        }

        /// <summary>
        /// BuffTemplate writes its id even when empty, so looking up the empty string returns the
        /// first buff whose id was never set.
        /// </summary>
        public BuffTemplate GetBuffDatabaseById(string id)
        {
            return Array.Find(BuffDatabase, o => o.id == id);
        }

        public PlayerBuffTemplate GetPlayerBuffDatabaseById(string id)
        {
            return Array.Find(PlayerBuffDatabase, o => o.id == id);
        }

        public LootTableTemplate GetLootTableDatabaseById(string id)
        {
            return Array.Find(LootTableDatabase, o => o.id == id);
        }

        public PickupTemplate GetPickupDatabaseById(string id)
        {
            return Array.Find(PickupDatabase, o => o.id == id);
        }

        public DroneTemplate GetDroneDatabaseById(string id)
        {
            return Array.Find(DroneDatabase, o => o.id == id);
        }

        // Phases missing from the database are left out.
        public TutorialPhaseTemplate[] GetTutorialPhasesList(string[] ids)
        {
            // Keeps the order of ids and repeats a phase each time its id repeats; for ids
            // ["a","x","a"] with no "x", the result is [a, a]. A null ids array makes ConvertAll
            // throw.
            return Array.FindAll(Array.ConvertAll(ids, i => Array.Find(TutorialPhaseDatabase, o => o.id == i)), o => o != null);
        }

        /// <summary>
        /// Each key replaces its field wholesale, so a key seen twice keeps the later value. Key 9
        /// and any key above 31 go to Skip.
        /// </summary>
        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    version = _input.ReadString();
                    break;
                case 2:
                    minimumClientVersion = _input.ReadString();
                    break;
                case 3:
                    maximumClientVersion = _input.ReadString();
                    break;
                case 4:
                    // Keys 4 to 10 carry single objects through ReadObject and keys 11 to 31 carry
                    // arrays through ReadObjects. Each cast names the same type that is passed in.
                    SystemConfig = (SystemConfig)_input.ReadObject(typeof(SystemConfig));
                    break;
                case 5:
                    GlobalConfig = (GlobalConfig)_input.ReadObject(typeof(GlobalConfig));
                    break;
                case 6:
                    NewsConfig = (NewsConfig)_input.ReadObject(typeof(NewsConfig));
                    break;
                case 7:
                    NameConfig = (NameConfig)_input.ReadObject(typeof(NameConfig));
                    break;
                case 8:
                    NetworkConfig = (NetworkConfig)_input.ReadObject(typeof(NetworkConfig));
                    break;
                case 10:
                    BalanceConstants = (BalanceConstants)_input.ReadObject(typeof(BalanceConstants));
                    break;
                case 11:
                    ShopItemDatabase = (ShopItemTemplate[])_input.ReadObjects(typeof(ShopItemTemplate));
                    break;
                case 12:
                    ChestDatabase = (ChestTemplate[])_input.ReadObjects(typeof(ChestTemplate));
                    break;
                case 13:
                    EventDatabase = (EventTemplate[])_input.ReadObjects(typeof(EventTemplate));
                    break;
                case 14:
                    // Tutorial phases are reached only through GetTutorialPhasesList, which takes
                    // a list of ids.
                    TutorialPhaseDatabase = (TutorialPhaseTemplate[])_input.ReadObjects(typeof(TutorialPhaseTemplate));
                    break;
                case 15:
                    RaceBoostTemplates = (RaceBoostTemplate[])_input.ReadObjects(typeof(RaceBoostTemplate));
                    break;
                case 16:
                    PlayerLevelDatabase = (PlayerLevelTemplate[])_input.ReadObjects(typeof(PlayerLevelTemplate));
                    break;
                case 17:
                    MissionDatabase = (MissionTemplate[])_input.ReadObjects(typeof(MissionTemplate));
                    break;
                case 18:
                    DeepLinkDatabase = (DeepLinkTemplate[])_input.ReadObjects(typeof(DeepLinkTemplate));
                    break;
                case 19:
                    LeagueRoomDatabase = (LeagueRoomTemplate[])_input.ReadObjects(typeof(LeagueRoomTemplate));
                    break;
                case 20:
                    PlayerVehicleDatabase = (PlayerVehicleTemplate[])_input.ReadObjects(typeof(PlayerVehicleTemplate));
                    break;
                case 21:
                    // Key 21 fills NpcVehicleDatabase with VehicleTemplate, whereas key 20 uses
                    // PlayerVehicleTemplate.
                    NpcVehicleDatabase = (VehicleTemplate[])_input.ReadObjects(typeof(VehicleTemplate));
                    break;
                case 22:
                    WeaponDatabase = (WeaponTemplate[])_input.ReadObjects(typeof(WeaponTemplate));
                    break;
                case 23:
                    ZoneDatabase = (ZoneTemplate[])_input.ReadObjects(typeof(ZoneTemplate));
                    break;
                case 24:
                    ObstacleDatabase = (ObstacleTemplate[])_input.ReadObjects(typeof(ObstacleTemplate));
                    break;
                case 25:
                    ObstacleSequenceDatabase = (ObstacleSequenceTemplate[])_input.ReadObjects(typeof(ObstacleSequenceTemplate));
                    break;
                case 26:
                    MoveSequenceDatabase = (MoveSequenceTemplate[])_input.ReadObjects(typeof(MoveSequenceTemplate));
                    break;
                case 27:
                    BuffDatabase = (BuffTemplate[])_input.ReadObjects(typeof(BuffTemplate));
                    break;
                case 28:
                    PlayerBuffDatabase = (PlayerBuffTemplate[])_input.ReadObjects(typeof(PlayerBuffTemplate));
                    break;
                case 29:
                    LootTableDatabase = (LootTableTemplate[])_input.ReadObjects(typeof(LootTableTemplate));
                    break;
                case 30:
                    PickupDatabase = (PickupTemplate[])_input.ReadObjects(typeof(PickupTemplate));
                    break;
                case 31:
                    DroneDatabase = (DroneTemplate[])_input.ReadObjects(typeof(DroneTemplate));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Unlike the item types, nothing is left out: every field, including empty strings and
        /// empty arrays, is written in the same key order ReadKey reads.
        /// </summary>
        public override void Write(raksha.ProtoOutput _output)
        {
            // version and both bounds are written even when empty, and an empty bound read back
            // still means an open side in AppConfig.
            _output.Write(1, version);
            _output.Write(2, minimumClientVersion);
            _output.Write(3, maximumClientVersion);
            _output.Write(4, SystemConfig);
            _output.Write(5, GlobalConfig);
            _output.Write(6, NewsConfig);
            _output.Write(7, NameConfig);
            _output.Write(8, NetworkConfig);
            // Key 9 is skipped here, matching ReadKey, so reusing it for a new field needs both
            // methods changed together.
            _output.Write(10, BalanceConstants);
            _output.Write(11, ShopItemDatabase);
            _output.Write(12, ChestDatabase);
            _output.Write(13, EventDatabase);
            _output.Write(14, TutorialPhaseDatabase);
            _output.Write(15, RaceBoostTemplates);
            _output.Write(16, PlayerLevelDatabase);
            _output.Write(17, MissionDatabase);
            _output.Write(18, DeepLinkDatabase);
            _output.Write(19, LeagueRoomDatabase);
            _output.Write(20, PlayerVehicleDatabase);
            _output.Write(21, NpcVehicleDatabase);
            _output.Write(22, WeaponDatabase);
            _output.Write(23, ZoneDatabase);
            _output.Write(24, ObstacleDatabase);
            _output.Write(25, ObstacleSequenceDatabase);
            _output.Write(26, MoveSequenceDatabase);
            _output.Write(27, BuffDatabase);
            _output.Write(28, PlayerBuffDatabase);
            _output.Write(29, LootTableDatabase);
            _output.Write(30, PickupDatabase);
            // A new field needs the same new key in ReadKey and Write. ReadKey skips any key it
            // does not list, so a key that is written but not read never reaches a field.
            _output.Write(31, DroneDatabase);
        }
	}
}
