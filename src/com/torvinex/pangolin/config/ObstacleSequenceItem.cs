/*
 * Describes one entry of an obstacle sequence: a lane, distance and time delays, a follow speed, a
 * spawn position mode and a lane clamp flag, plus references to an ObstacleTemplate and a
 * VehicleTemplate. The two references are serialized as id strings and resolved lazily through
 * GetDb<GameConfig>() by the template and vehicle properties, which cache the objects. ReadKey and
 * Write use keys 1 to 9; key 4 is unused.
 */
using System.ComponentModel;

using JsonFx.Json;


namespace com.torvinex.pangolin.config
{
	public class ObstacleSequenceItem : raksha.RakshaItem
    {
        [DefaultValue(0f)]
        public float spawnLane;
        [DefaultValue(0f)]
        public float followPlayerSpeed;
        [DefaultValue(0f)]
        public float distanceDelay;
        [DefaultValue("")]
        public string template_id = string.Empty;

        private ObstacleTemplate _template;

        /// <summary>
        /// Excluded from JSON. GetObstacleDatabaseById runs only when _IsPropertyDirty returns true
        /// for the cached template and template_id. The setter writes value.id, or an empty string
        /// for null, so the id and the cache change together.
        /// </summary>
        [JsonIgnore]
        public ObstacleTemplate template
        {
            get
            {
                if (_IsPropertyDirty(_template, template_id))
                {
                    _template = GetDb<GameConfig>().GetObstacleDatabaseById(template_id);
                }

                return _template;
            }

            set
            {
                template_id = (value != null ? value.id : string.Empty);
                _template = value;
            }
        }
        [DefaultValue(0f)]
        public float timeDelay;
        [DefaultValue(false)]
        public bool clampToLane;
        /// <summary>
        /// Written as a uint only when it differs from FixedPosition, the value named in the
        /// attribute. On read, it comes back by casting ReadUint to the enum.
        /// </summary>
        [DefaultValue(ObstacleSpawnType.FixedPosition)]
        public ObstacleSpawnType spawnPositionType;
        [DefaultValue("")]
        public string vehicle_id = string.Empty;

        private VehicleTemplate _vehicle;

        /// <summary>
        /// Resolved with GetNpcVehicleDatabaseById, a different lookup from the template's, and
        /// cached in _vehicle in the same way.
        /// </summary>
        [JsonIgnore]
        public VehicleTemplate vehicle
        {
            get
            {
                if (_IsPropertyDirty(_vehicle, vehicle_id))
                {
                    _vehicle = GetDb<GameConfig>().GetNpcVehicleDatabaseById(vehicle_id);
                }

                return _vehicle;
            }

            set
            {
                vehicle_id = (value != null ? value.id : string.Empty);
                _vehicle = value;
            }
        }

        public ObstacleSequenceItem()
        {
        }

        public ObstacleSequenceItem(raksha.RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Key 8 is read as an unsigned integer and cast, so any stored number becomes an enum
        /// value even if no member has that number. Key 4 and unknown keys are skipped.
        /// </summary>
        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    spawnLane = _input.ReadFloat();
                    break;
                case 2:
                    followPlayerSpeed = _input.ReadFloat();
                    break;
                case 3:
                    distanceDelay = _input.ReadFloat();
                    break;
                case 5:
                    template_id = _input.ReadString();
                    break;
                case 6:
                    timeDelay = _input.ReadFloat();
                    break;
                case 7:
                    clampToLane = _input.ReadBool();
                    break;
                case 8:
                    spawnPositionType = (ObstacleSpawnType)_input.ReadUint();
                    break;
                case 9:
                    vehicle_id = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Each field is left out at its default: floats at 0, strings when empty, clampToLane when
        /// false and spawnPositionType at FixedPosition. For example, an item at FixedPosition with
        /// only timeDelay and template_id set writes keys 5 and 6 and nothing else.
        /// </summary>
        public override void Write(raksha.ProtoOutput _output)
        {
            if (spawnLane != default(float))
            {
                _output.Write(1, spawnLane);
            }

            if (followPlayerSpeed != default(float))
            {
                _output.Write(2, followPlayerSpeed);
            }

            if (distanceDelay != default(float))
            {
                _output.Write(3, distanceDelay);
            }

            if (!string.IsNullOrEmpty(template_id))
            {
                _output.Write(5, template_id);
            }

            if (timeDelay != default(float))
            {
                _output.Write(6, timeDelay);
            }

            if (clampToLane)
            {
                _output.Write(7, clampToLane);
            }

            if (spawnPositionType != ObstacleSpawnType.FixedPosition)
            {
                _output.Write(8, (uint)spawnPositionType);
            }

            if (!string.IsNullOrEmpty(vehicle_id))
            {
                _output.Write(9, vehicle_id);
            }
        }
	}
}
