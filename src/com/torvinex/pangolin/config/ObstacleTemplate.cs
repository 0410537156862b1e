/*
 * Describes an obstacle type: movement and size values, prefab names, foreshadow settings, damage,
 * health, points and dodge settings, weapon hardpoints, and references to two buffs, a loot table
 * and a zone. The four references are serialized as id strings and resolved lazily through
 * GetDb<GameConfig>() by JSON-ignored properties that cache the result. ReadKey and Write use keys
 * 1 to 29; keys 2, 4, 5, 20 and 21 have no case and are skipped on read.
 */
using System.ComponentModel;

using JsonFx.Json;


namespace com.torvinex.pangolin.config
{
	public class ObstacleTemplate : raksha.RakshaItem
    {
        /// <summary>
        /// Always written under key 1, even when empty; every other string in this type is left out
        /// when empty.
        /// </summary>
        public string id = string.Empty;
        [DefaultValue(0f)]
        public float movementSpeed;
        [DefaultValue("")]
        public string prefab = string.Empty;
        [DefaultValue("")]
        public string foreshadowPrefab = string.Empty;
        [DefaultValue(0f)]
        public float startDistance;
        /// <summary>
        /// Has no initializer. Write leaves out key 9 when the value equals Screen, the value named
        /// in the attribute.
        /// </summary>
        [DefaultValue(ForeshadowType.Screen)]
        public ForeshadowType foreshadowType;
        [DefaultValue(0f)]
        public float worldSize;
        [DefaultValue(0f)]
        public float foreshadowWorldSize;
        [DefaultValue(0f)]
        public float foreshadowOffset;
        [DefaultValue(false)]
        public bool speedRelativeToRoad;
        [DefaultValue(0f)]
        public float damage;
        [DefaultValue("")]
        public string activeBuff_id = string.Empty;

        private BuffTemplate _activeBuff;

        /// <summary>
        /// activeBuff and onHitBuff both resolve through GetBuffDatabaseById, but each keeps its
        /// own id and cache, so they can point to different buffs. The lookup runs only when
        /// _IsPropertyDirty returns true for the cached object and the id. The setter stores
        /// value.id, or an empty string for null.
        /// </summary>
        [JsonIgnore]
        public BuffTemplate activeBuff
        {
            get
            {
                if (_IsPropertyDirty(_activeBuff, activeBuff_id))
                {
                    _activeBuff = GetDb<GameConfig>().GetBuffDatabaseById(activeBuff_id);
                }

                return _activeBuff;
            }

            set
            {
                activeBuff_id = (value != null ? value.id : string.Empty);
                _activeBuff = value;
            }
        }
        [DefaultValue("")]
        public string lootTable_id = string.Empty;

        private LootTableTemplate _lootTable;

        /// <summary>
        /// Resolved with GetLootTableDatabaseById and cached in _lootTable in the same way as the
        /// buffs.
        /// </summary>
        [JsonIgnore]
        public LootTableTemplate lootTable
        {
            get
            {
                if (_IsPropertyDirty(_lootTable, lootTable_id))
                {
                    _lootTable = GetDb<GameConfig>().GetLootTableDatabaseById(lootTable_id);
                }

                return _lootTable;
            }

            set
            {
                lootTable_id = (value != null ? value.id : string.Empty);
                _lootTable = value;
            }
        }
        [DefaultValue("")]
        public string onHitBuff_id = string.Empty;

        private BuffTemplate _onHitBuff;

        /// <summary>
        /// Same buff lookup as activeBuff, with its own onHitBuff_id and cache.
        /// </summary>
        [JsonIgnore]
        public BuffTemplate onHitBuff
        {
            get
            {
                if (_IsPropertyDirty(_onHitBuff, onHitBuff_id))
                {
                    _onHitBuff = GetDb<GameConfig>().GetBuffDatabaseById(onHitBuff_id);
                }

                return _onHitBuff;
            }

            set
            {
                onHitBuff_id = (value != null ? value.id : string.Empty);
                _onHitBuff = value;
            }
        }
        [DefaultValue(0f)]
        public float lockOffset;
        [DefaultValue("")]
        public string explosionPrefab = string.Empty;
        [DefaultValue(0f)]
        public float boundingHeight;
        /// <summary>
        /// Read with ReadInt and written under key 23 only when non-zero.
        /// </summary>
        [DefaultValue(0)]
        public int health;
        /// <summary>
        /// Written as a uint under key 24 only when it differs from Scaling.
        /// </summary>
        [DefaultValue(HealthType.Scaling)]
        public HealthType healthType;
        [DefaultValue("")]
        public string portalDestination_id = string.Empty;

        private ZoneTemplate _portalDestination;

        /// <summary>
        /// Resolved from portalDestination_id with GetZoneDatabaseById. There is no empty-id check
        /// here; whether the lookup runs is left entirely to _IsPropertyDirty.
        /// </summary>
        [JsonIgnore]
        public ZoneTemplate portalDestination
        {
            get
            {
                if (_IsPropertyDirty(_portalDestination, portalDestination_id))
                {
                    _portalDestination = GetDb<GameConfig>().GetZoneDatabaseById(portalDestination_id);
                }

                return _portalDestination;
            }

            set
            {
                portalDestination_id = (value != null ? value.id : string.Empty);
                _portalDestination = value;
            }
        }
        /// <summary>
        /// Nested WeaponHardpointItem objects. Reading key 26 replaces the whole array, and Write
        /// emits it whenever it is non-null.
        /// </summary>
        public WeaponHardpointItem[] weaponHardpoints = new WeaponHardpointItem[0];
        /// <summary>
        /// Initialized to StatType.None and compared against it, so a value of None writes nothing
        /// under key 27.
        /// </summary>
        [DefaultValue(StatType.None)]
        public StatType DodgedStat = StatType.None;
        /// <summary>
        /// A 64-bit value read with ReadLong and written under key 28 only when non-zero.
        /// </summary>
        [DefaultValue(0L)]
        public long pointsValue;
        /// <summary>
        /// The only non-zero float default in this type. The initializer, the attribute and the key
        /// 29 check all use 0.5, so a value of 0.5 writes nothing and a missing key reads back as
        /// 0.5, while a value of 0 is written explicitly.
        /// </summary>
        [DefaultValue(0.5f)]
        public float DodgeAwardDelay = 0.5f;

        public ObstacleTemplate()
        {
        }

        public ObstacleTemplate(raksha.RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Enum keys 9, 24 and 27 are read with ReadUint and cast, and key 28 uses ReadLong. Each
        /// case assigns only its own field, so any field missing from the stream keeps its
        /// initializer value.
        /// </summary>
        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    id = _input.ReadString();
                    break;
                case 3:
                    movementSpeed = _input.ReadFloat();
                    break;
                case 6:
                    prefab = _input.ReadString();
                    break;
                case 7:
                    foreshadowPrefab = _input.ReadString();
                    break;
                case 8:
                    startDistance = _input.ReadFloat();
                    break;
                case 9:
                    foreshadowType = (ForeshadowType)_input.ReadUint();
                    break;
                case 10:
                    worldSize = _input.ReadFloat();
                    break;
                case 11:
                    foreshadowWorldSize = _input.ReadFloat();
                    break;
                case 12:
                    foreshadowOffset = _input.ReadFloat();
                    break;
                case 13:
                    speedRelativeToRoad = _input.ReadBool();
                    break;
                case 14:
                    damage = _input.ReadFloat();
                    break;
                case 15:
                    activeBuff_id = _input.ReadString();
                    break;
                case 16:
                    lootTable_id = _input.ReadString();
                    break;
                case 17:
                    onHitBuff_id = _input.ReadString();
                    break;
                case 18:
                    lockOffset = _input.ReadFloat();
                    break;
                case 19:
                    explosionPrefab = _input.ReadString();
                    break;
                case 22:
                    boundingHeight = _input.ReadFloat();
                    break;
                case 23:
                    health = _input.ReadInt();
                    break;
                case 24:
                    healthType = (HealthType)_input.ReadUint();
                    break;
                case 25:
                    portalDestination_id = _input.ReadString();
                    break;
                case 26:
                    weaponHardpoints = (WeaponHardpointItem[])_input.ReadObjects(typeof(WeaponHardpointItem));
                    break;
                case 27:
                    DodgedStat = (StatType)_input.ReadUint();
                    break;
                case 28:
                    pointsValue = _input.ReadLong();
                    break;
                case 29:
                    DodgeAwardDelay = _input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Most keys are left out at their defaults: numbers at zero, strings when empty,
        /// speedRelativeToRoad when false, enums at their attribute values and DodgeAwardDelay at
        /// 0.5. For example, an obstacle with only id and damage 10 set writes keys 1, 14 and 26,
        /// because weaponHardpoints starts as a non-null empty array.
        /// </summary>
        public override void Write(raksha.ProtoOutput _output)
        {
            _output.Write(1, id);

            if (movementSpeed != default(float))
            {
                _output.Write(3, movementSpeed);
            }

            if (!string.IsNullOrEmpty(prefab))
            {
                _output.Write(6, prefab);
            }

            if (!string.IsNullOrEmpty(foreshadowPrefab))
            {
                _output.Write(7, foreshadowPrefab);
            }

            if (startDistance != default(float))
            {
                _output.Write(8, startDistance);
            }

            if (foreshadowType != ForeshadowType.Screen)
            {
                _output.Write(9, (uint)foreshadowType);
            }

            if (worldSize != default(float))
            {
                _output.Write(10, worldSize);
            }

            if (foreshadowWorldSize != default(float))
            {
                _output.Write(11, foreshadowWorldSize);
            }

            if (foreshadowOffset != default(float))
            {
                _output.Write(12, foreshadowOffset);
            }

            if (speedRelativeToRoad)
            {
                _output.Write(13, speedRelativeToRoad);
            }

            if (damage != default(float))
            {
                _output.Write(14, damage);
            }

            if (!string.IsNullOrEmpty(activeBuff_id))
            {
                _output.Write(15, activeBuff_id);
            }

            if (!string.IsNullOrEmpty(lootTable_id))
            {
                _output.Write(16, lootTable_id);
            }

            if (!string.IsNullOrEmpty(onHitBuff_id))
            {
                _output.Write(17, onHitBuff_id);
            }

            if (lockOffset != default(float))
            {
                _output.Write(18, lockOffset);
            }

            if (!string.IsNullOrEmpty(explosionPrefab))
            {
                _output.Write(19, explosionPrefab);
            }

            if (boundingHeight != default(float))
            {
                _output.Write(22, boundingHeight);
            }

            if (health != default(int))
            {
                _output.Write(23, health);
            }

            if (healthType != HealthType.Scaling)
            {
                _output.Write(24, (uint)healthType);
            }

            if (!string.IsNullOrEmpty(portalDestination_id))
            {
                _output.Write(25, portalDestination_id);
            }

            if (weaponHardpoints != null)
            {
                _output.Write(26, weaponHardpoints);
            }

            if (DodgedStat != StatType.None)
            {
                _output.Write(27, (uint)DodgedStat);
            }

            if (pointsValue != default(long))
            {
                _output.Write(28, pointsValue);
            }

            // Compared against 0.5f rather than default(float), to match the field's initializer.
            if (DodgeAwardDelay != 0.5f)
            {
                _output.Write(29, DodgeAwardDelay);
            }
        }
	}
}
