/*
 * Describes a zone: its road chunks, an optional transition chunk, lists of obstacle sequence ids
 * and pickup ids, and a boss linked by id. ReadKey handles keys 1, 2, 3, 6, 8 and 9 and sends any
 * other key to Skip, and Write emits the same set. The boss object is resolved lazily from the
 * GameConfig database by boss_id and then cached.
 */
using System.ComponentModel;
using JsonFx.Json;

namespace com.torvinex.pangolin.config
{
	public class ZoneTemplate : raksha.RakshaItem
    {
        public string id = string.Empty;
        public RoadChunkTemplate[] roadChunks = new RoadChunkTemplate[0];
        public RoadChunkTemplate transitionChunk;
        public string[] obstacleSequenceIds = new string[0];
        public string[] pickupIds = new string[0];
        [DefaultValue("")]
        public string boss_id = string.Empty;

        /// <summary>
        /// Cached boss template; boss_id is the persisted link, and this reference follows it.
        /// </summary>
        private VehicleTemplate _boss;

        [JsonIgnore]
        public VehicleTemplate boss
        {
            get
            {
                // When _IsPropertyDirty flags the cache against boss_id, the getter fetches the
                // vehicle with GetNpcVehicleDatabaseById; otherwise it returns the cached
                // reference.
                if (_IsPropertyDirty(_boss, boss_id))
                {
                    _boss = GetDb<GameConfig>().GetNpcVehicleDatabaseById(boss_id);
                }

                return _boss;
            }

            set
            {
                // The setter keeps boss_id and the cache in step, storing an empty id for null so
                // that Write then omits key 9.
                boss_id = (value != null ? value.id : string.Empty);
                _boss = value;
            }
        }

        public ZoneTemplate()
        {
        }

        public ZoneTemplate(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    id = _input.ReadString();
                    break;
                case 2:
                    roadChunks = (RoadChunkTemplate[])_input.ReadObjects(typeof(RoadChunkTemplate));
                    break;
                case 3:
                    transitionChunk = (RoadChunkTemplate)_input.ReadObject(typeof(RoadChunkTemplate));
                    break;
                case 6:
                    obstacleSequenceIds = _input.ReadStrings();
                    break;
                case 8:
                    pickupIds = _input.ReadStrings();
                    break;
                case 9:
                    boss_id = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            _output.Write(1, id);

            if (roadChunks != null)
            {
                _output.Write(2, roadChunks);
            }

            if (transitionChunk != null)
            {
                _output.Write(3, transitionChunk);
            }

            // The two id lists are written without a null check, while roadChunks and
            // transitionChunk are checked first.
            _output.Write(6, obstacleSequenceIds);

            _output.Write(8, pickupIds);

            if (!string.IsNullOrEmpty(boss_id))
            {
                _output.Write(9, boss_id);
            }
        }
	}
}
