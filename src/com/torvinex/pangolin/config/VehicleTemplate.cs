/*
 * Describes one vehicle: asset names, size, health, speed, handling and dodge settings, a nested
 * destruction list and weapon system, and id links to a zone and a move sequence. ReadKey maps
 * keys onto fields, and Write emits most fields only when they differ from the value named in
 * their DefaultValue attribute and initializer, so those three must stay in step. The two linked
 * templates are stored as id strings, and the JsonIgnore properties resolve them lazily through
 * the GameConfig database and cache the result.
 */
using System.ComponentModel;
using JsonFx.Json;

namespace com.torvinex.pangolin.config
{
	public class VehicleTemplate : raksha.RakshaItem
    {
        /// <summary>
        /// id has no DefaultValue attribute and is always written, unlike the other strings.
        /// </summary>
        public string id = string.Empty;
        /// <summary>
        /// Each DefaultValue here must equal the field's initializer and the value Write leaves
        /// out; if one is changed without the others, an omitted key comes back as a different
        /// value after a round trip.
        /// </summary>
        [DefaultValue("")]
        public string prefab = string.Empty;
        [DefaultValue("")]
        public string armorPrefab = string.Empty;
        [DefaultValue("")]
        public string shieldPrefab = string.Empty;
        [DefaultValue("")]
        public string explosionPrefab = string.Empty;
        [DefaultValue("")]
        public string explosionSfx = string.Empty;
        [DefaultValue("")]
        public string SFXLoop = string.Empty;
        [DefaultValue(EventPrefabOverrideType.None)]
        public EventPrefabOverrideType eventPrefabOverride = EventPrefabOverrideType.None;
        [DefaultValue(0f)]
        public float worldSize;
        [DefaultValue(0f)]
        public float health;
        [DefaultValue(0f)]
        public float moveSpeed;
        [DefaultValue(0L)]
        public long pointsValue;
        /// <summary>
        /// Only this id is serialized; forcedZoneChange below is derived from it.
        /// </summary>
        [DefaultValue("")]
        public string forcedZoneChange_id = string.Empty;

        /// <summary>
        /// Cache for the zone looked up by forcedZoneChange_id; it is null until the property is
        /// first read or set.
        /// </summary>
        private ZoneTemplate _forcedZoneChange;

        /// <summary>
        /// JsonIgnore keeps the resolved object out of JSON output, so the id string alone carries
        /// the link.
        /// </summary>
        [JsonIgnore]
        public ZoneTemplate forcedZoneChange
        {
            get
            {
                // When _IsPropertyDirty reports the cache out of step with the id, the getter
                // reloads the zone by id from the GameConfig database obtained through GetDb;
                // otherwise it returns the cached reference without a lookup.
                if (_IsPropertyDirty(_forcedZoneChange, forcedZoneChange_id))
                {
                    _forcedZoneChange = GetDb<GameConfig>().GetZoneDatabaseById(forcedZoneChange_id);
                }

                return _forcedZoneChange;
            }

            set
            {
                // Setting stores the value's id, or an empty string for null, together with the
                // object, so the id that Write emits and the cache agree.
                forcedZoneChange_id = (value != null ? value.id : string.Empty);
                _forcedZoneChange = value;
            }
        }
        [DefaultValue(HandlingDirection.Horizontal)]
        public HandlingDirection handlingDirection = HandlingDirection.Horizontal;
        [DefaultValue(HandlingType.Fixed)]
        public HandlingType handlingType = HandlingType.Fixed;
        [DefaultValue(0f)]
        public float handlingPosition;
        [DefaultValue(0f)]
        public float handlingMultiplier;
        [DefaultValue(0f)]
        public float handlingDelay;
        [DefaultValue(0f)]
        public float playerDriveDistance;
        [DefaultValue(StatType.None)]
        public StatType DodgedStat = StatType.None;
        /// <summary>
        /// This is the only non-zero float default: Write omits exactly 0.5, so a stored 0.5 reads
        /// back the same as an absent key, while 0 is written.
        /// </summary>
        [DefaultValue(0.5f)]
        public float DodgeAwardDelay = 0.5f;
        /// <summary>
        /// Nested records with no initializer: they stay null unless key 23 or 24 is read, and
        /// Write skips them while null.
        /// </summary>
        public VehicleDestructionItem destruction;
        public WeaponSystemItem weaponSystem;
        [DefaultValue("")]
        public string moveSequence_id = string.Empty;

        private MoveSequenceTemplate _moveSequence;

        [JsonIgnore]
        public MoveSequenceTemplate moveSequence
        {
            get
            {
                if (_IsPropertyDirty(_moveSequence, moveSequence_id))
                {
                    _moveSequence = GetDb<GameConfig>().GetMoveSequenceDatabaseById(moveSequence_id);
                }

                return _moveSequence;
            }

            set
            {
                // Same pairing as forcedZoneChange: the id and the cache are updated together,
                // with null mapped to an empty id.
                moveSequence_id = (value != null ? value.id : string.Empty);
                _moveSequence = value;
            }
        }
        [DefaultValue(false)]
        public bool isLeaguePromotionBoss;

        public VehicleTemplate()
        {
        }

        public VehicleTemplate(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            // Keys run from 1 to 26 with no case for 12, so a key 12 in the input goes to Skip
            // like any other unknown key.
            switch (_key)
            {
                case 1:
                    id = _input.ReadString();
                    break;
                case 2:
                    prefab = _input.ReadString();
                    break;
                case 3:
                    armorPrefab = _input.ReadString();
                    break;
                case 4:
                    shieldPrefab = _input.ReadString();
                    break;
                case 5:
                    explosionPrefab = _input.ReadString();
                    break;
                case 6:
                    explosionSfx = _input.ReadString();
                    break;
                case 7:
                    SFXLoop = _input.ReadString();
                    break;
                case 8:
                    // Enum keys are read as unsigned integers and cast without a range check.
                    eventPrefabOverride = (EventPrefabOverrideType)_input.ReadUint();
                    break;
                case 9:
                    worldSize = _input.ReadFloat();
                    break;
                case 10:
                    health = _input.ReadFloat();
                    break;
                case 11:
                    moveSpeed = _input.ReadFloat();
                    break;
                case 13:
                    pointsValue = _input.ReadLong();
                    break;
                case 14:
                    // Only the id is read here; the zone object is fetched later by the
                    // forcedZoneChange getter.
                    forcedZoneChange_id = _input.ReadString();
                    break;
                case 15:
                    handlingDirection = (HandlingDirection)_input.ReadUint();
                    break;
                case 16:
                    handlingType = (HandlingType)_input.ReadUint();
                    break;
                case 17:
                    handlingPosition = _input.ReadFloat();
                    break;
                case 18:
                    handlingMultiplier = _input.ReadFloat();
                    break;
                case 19:
                    handlingDelay = _input.ReadFloat();
                    break;
                case 20:
                    playerDriveDistance = _input.ReadFloat();
                    break;
                case 21:
                    DodgedStat = (StatType)_input.ReadUint();
                    break;
                case 22:
                    DodgeAwardDelay = _input.ReadFloat();
                    break;
                case 23:
                    // Nested records are decoded by ReadObject with the expected type and cast
                    // back.
                    destruction = (VehicleDestructionItem)_input.ReadObject(typeof(VehicleDestructionItem));
                    break;
                case 24:
                    weaponSystem = (WeaponSystemItem)_input.ReadObject(typeof(WeaponSystemItem));
                    break;
                case 25:
                    moveSequence_id = _input.ReadString();
                    break;
                case 26:
                    isLeaguePromotionBoss = _input.ReadBool();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            // Write emits keys in ascending order, mirroring ReadKey, and never writes key 12.
            _output.Write(1, id);

            if (!string.IsNullOrEmpty(prefab))
            {
                _output.Write(2, prefab);
            }

            if (!string.IsNullOrEmpty(armorPrefab))
            {
                _output.Write(3, armorPrefab);
            }

            if (!string.IsNullOrEmpty(shieldPrefab))
            {
                _output.Write(4, shieldPrefab);
            }

            if (!string.IsNullOrEmpty(explosionPrefab))
            {
                _output.Write(5, explosionPrefab);
            }

            if (!string.IsNullOrEmpty(explosionSfx))
            {
                _output.Write(6, explosionSfx);
            }

            if (!string.IsNullOrEmpty(SFXLoop))
            {
                _output.Write(7, SFXLoop);
            }

            if (eventPrefabOverride != EventPrefabOverrideType.None)
            {
                _output.Write(8, (uint)eventPrefabOverride);
            }

            // Floats are compared against 0, and since -0f equals 0f in C#, a negative zero is
            // also omitted; NaN is not equal to 0, so it is written.
            if (worldSize != default(float))
            {
                _output.Write(9, worldSize);
            }

            if (health != default(float))
            {
                _output.Write(10, health);
            }

            if (moveSpeed != default(float))
            {
                _output.Write(11, moveSpeed);
            }

            if (pointsValue != default(long))
            {
                _output.Write(13, pointsValue);
            }

            if (!string.IsNullOrEmpty(forcedZoneChange_id))
            {
                _output.Write(14, forcedZoneChange_id);
            }

            // Enum fields are left out when they hold the named default and are otherwise written
            // as their unsigned value.
            if (handlingDirection != HandlingDirection.Horizontal)
            {
                _output.Write(15, (uint)handlingDirection);
            }

            if (handlingType != HandlingType.Fixed)
            {
                _output.Write(16, (uint)handlingType);
            }

            if (handlingPosition != default(float))
            {
                _output.Write(17, handlingPosition);
            }

            if (handlingMultiplier != default(float))
            {
                _output.Write(18, handlingMultiplier);
            }

            if (handlingDelay != default(float))
            {
                _output.Write(19, handlingDelay);
            }

            if (playerDriveDistance != default(float))
            {
                _output.Write(20, playerDriveDistance);
            }

            if (DodgedStat != StatType.None)
            {
                _output.Write(21, (uint)DodgedStat);
            }

            // This is compared against 0.5f rather than 0, matching DodgeAwardDelay's initializer.
            if (DodgeAwardDelay != 0.5f)
            {
                _output.Write(22, DodgeAwardDelay);
            }

            if (destruction != null)
            {
                _output.Write(23, destruction);
            }

            if (weaponSystem != null)
            {
                _output.Write(24, weaponSystem);
            }

            if (!string.IsNullOrEmpty(moveSequence_id))
            {
                _output.Write(25, moveSequence_id);
            }

            // Booleans are written only when true, so false is carried by the key's absence.
            if (isLeaguePromotionBoss)
            {
                _output.Write(26, isLeaguePromotionBoss);
            }
        }
	}
}
