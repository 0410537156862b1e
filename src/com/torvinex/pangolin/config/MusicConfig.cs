/*
 * Stores a reward chest reference and a URL string. The chest is serialized as an id string, and
 * the AppleMusicSyncReward property resolves that id lazily to a ChestTemplate through
 * GetDb<GameConfig>() and caches the result.
 */
using System.ComponentModel;

using JsonFx.Json;


namespace com.torvinex.pangolin.config
{
	public class MusicConfig : raksha.RakshaItem
    {
        [DefaultValue("")]
        public string AppleMusicSyncReward_id = string.Empty;

        private ChestTemplate _AppleMusicSyncReward;

        /// <summary>
        /// Excluded from JSON, so only the id is serialized. GetChestDatabaseById runs only when
        /// _IsPropertyDirty returns true for the cached chest and the current id; otherwise the
        /// cached object is returned. The setter stores the chest's id, or an empty string for
        /// null, together with the object.
        /// </summary>
        [JsonIgnore]
        public ChestTemplate AppleMusicSyncReward
        {
            get
            {
                if (_IsPropertyDirty(_AppleMusicSyncReward, AppleMusicSyncReward_id))
                {
                    _AppleMusicSyncReward = GetDb<GameConfig>().GetChestDatabaseById(AppleMusicSyncReward_id);
                }

                return _AppleMusicSyncReward;
            }

            set
            {
                AppleMusicSyncReward_id = (value != null ? value.id : string.Empty);
                _AppleMusicSyncReward = value;
            }
        }
        [DefaultValue("")]
        public string AppleMusicUpsellUrl = string.Empty;

        public MusicConfig()
        {
        }

        public MusicConfig(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    AppleMusicSyncReward_id = _input.ReadString();
                    break;
                case 2:
                    AppleMusicUpsellUrl = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Both strings are left out when they are null or empty. On read, the initializers already
        /// hold empty strings, so a null field comes back as empty.
        /// </summary>
        public override void Write(raksha.ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(AppleMusicSyncReward_id))
            {
                _output.Write(1, AppleMusicSyncReward_id);
            }

            if (!string.IsNullOrEmpty(AppleMusicUpsellUrl))
            {
                _output.Write(2, AppleMusicUpsellUrl);
            }
        }
	}
}
