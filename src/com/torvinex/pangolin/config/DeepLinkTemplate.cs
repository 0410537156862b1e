/*
 * Links a deep-link id to a reward chest held by id, with a reward property that resolves the id
 * against the GameConfig chest database. Only id and reward_id are serialized; the resolved chest
 * is cached in _reward and kept out of JSON.
 */
using JsonFx.Json;


namespace com.torvinex.pangolin.config
{
	public class DeepLinkTemplate : raksha.RakshaItem
    {
        public string id = string.Empty;
        public string reward_id = string.Empty;

        private ChestTemplate _reward;

        [JsonIgnore]
        public ChestTemplate reward
        {
            get
            {
                // Looks up the chest again only when _IsPropertyDirty returns true. An id with no
                // matching chest yields null.
                if (_IsPropertyDirty(_reward, reward_id))
                {
                    _reward = GetDb<GameConfig>().GetChestDatabaseById(reward_id);
                }

                return _reward;
            }

            set
            {
                // Setting null clears the id, so Write then omits key 2.
                reward_id = (value != null ? value.id : string.Empty);
                _reward = value;
            }
        }

        public DeepLinkTemplate()
        {
        }

        public DeepLinkTemplate(raksha.RakshaRoot root)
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
                    reward_id = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            _output.Write(1, id);

            if (!string.IsNullOrEmpty(reward_id))
            {
                _output.Write(2, reward_id);
            }
        }
	}
}
