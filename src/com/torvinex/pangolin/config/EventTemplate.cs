/*
 * Describes a timed event: an id, start and end values stored as long, a mission referenced by id,
 * and decal and prefab names, converted to and from the raksha keyed format under keys 1 to 8. The
 * Mission property resolves Mission_id through the GameConfig mission database and caches the
 * result, while only the id is serialized. Write omits zero longs and empty strings, which a
 * freshly built reader restores from the field initializers.
 */
using JsonFx.Json;


namespace com.torvinex.pangolin.config
{
	public class EventTemplate : raksha.RakshaItem
    {
        public string id = string.Empty;
        public long StartDateMsecs;
        public long EndDateMsecs;
        public string Mission_id = string.Empty;

        /// <summary>
        /// Cache for Mission, set directly by the setter and refilled by the getter.
        /// </summary>
        private MissionTemplate _Mission;

        [JsonIgnore]
        public MissionTemplate Mission
        {
            get
            {
                // The lookup runs again only when _IsPropertyDirty returns true. An id with no
                // mission in the database gives null.
                if (_IsPropertyDirty(_Mission, Mission_id))
                {
                    _Mission = GetDb<GameConfig>().GetMissionDatabaseById(Mission_id);
                }

                return _Mission;
            }

            set
            {
                // Assigning null clears Mission_id, so Write then leaves out key 4.
                Mission_id = (value != null ? value.id : string.Empty);
                _Mission = value;
            }
        }
        public string DecalSprite = string.Empty;
        public string DecalTint = string.Empty;
        public string PlayerPrefab = string.Empty;
        public string NpcPrefab = string.Empty;

        public EventTemplate()
        {
        }

        public EventTemplate(raksha.RakshaRoot root)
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
                    // Read as a long with no conversion. A value of 0 is also what an omitted key
                    // leaves, so 0 cannot be told apart from absent.
                    StartDateMsecs = _input.ReadLong();
                    break;
                case 3:
                    EndDateMsecs = _input.ReadLong();
                    break;
                case 4:
                    Mission_id = _input.ReadString();
                    break;
                case 5:
                    DecalSprite = _input.ReadString();
                    break;
                case 6:
                    DecalTint = _input.ReadString();
                    break;
                case 7:
                    PlayerPrefab = _input.ReadString();
                    break;
                case 8:
                    NpcPrefab = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            _output.Write(1, id);

            if (StartDateMsecs != default(long))
            {
                _output.Write(2, StartDateMsecs);
            }

            if (EndDateMsecs != default(long))
            {
                _output.Write(3, EndDateMsecs);
            }

            if (!string.IsNullOrEmpty(Mission_id))
            {
                _output.Write(4, Mission_id);
            }

            if (!string.IsNullOrEmpty(DecalSprite))
            {
                _output.Write(5, DecalSprite);
            }

            if (!string.IsNullOrEmpty(DecalTint))
            {
                _output.Write(6, DecalTint);
            }

            if (!string.IsNullOrEmpty(PlayerPrefab))
            {
                _output.Write(7, PlayerPrefab);
            }

            if (!string.IsNullOrEmpty(NpcPrefab))
            {
                _output.Write(8, NpcPrefab);
            }
        }
	}
}
