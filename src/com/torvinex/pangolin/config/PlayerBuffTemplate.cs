/*
 * Describes a player buff entry that links to a BuffTemplate by id and adds a bonus percentage for
 * one resource type. Only the id string buff_id is stored. The buff property resolves it through
 * GetDb<GameConfig>().GetBuffDatabaseById and caches the result in _buff.
 */
using System.ComponentModel;
using JsonFx.Json;

namespace com.torvinex.pangolin.config
{
	public class PlayerBuffTemplate : raksha.RakshaItem
    {
        public string id = string.Empty;
        [DefaultValue("")]
        public string buff_id = string.Empty;

        /// <summary>
        /// Cache for buff. ReadKey sets only buff_id, so this cache stays untouched until the
        /// getter runs.
        /// </summary>
        private BuffTemplate _buff;

        /// <summary>
        /// Kept out of JSON, so buff_id alone carries the link.
        /// </summary>
        [JsonIgnore]
        public BuffTemplate buff
        {
            // Looks the buff up again only when _IsPropertyDirty returns true for the cache and
            // buff_id; otherwise it returns the cached object.
            get
            {
                if (_IsPropertyDirty(_buff, buff_id))
                {
                    _buff = GetDb<GameConfig>().GetBuffDatabaseById(buff_id);
                }

                return _buff;
            }

            // Setting null clears buff_id to empty. In either case the id and the cache are
            // updated together.
            set
            {
                buff_id = (value != null ? value.id : string.Empty);
                _buff = value;
            }
        }
        [DefaultValue(ResourceType.SoftCurrency1)]
        public ResourceType BonusType = ResourceType.SoftCurrency1;
        [DefaultValue(0)]
        public int BonusPercent;

        public PlayerBuffTemplate()
        {
        }

        public PlayerBuffTemplate(raksha.RakshaRoot root)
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
                    buff_id = _input.ReadString();
                    break;
                case 3:
                    BonusType = (ResourceType)_input.ReadUint();
                    break;
                case 4:
                    BonusPercent = _input.ReadInt();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Only buff_id goes to the stream, never the resolved object. A BonusType of SoftCurrency1
        /// and a BonusPercent of 0 are left out.
        /// </summary>
        public override void Write(raksha.ProtoOutput _output)
        {
            _output.Write(1, id);

            if (!string.IsNullOrEmpty(buff_id))
            {
                _output.Write(2, buff_id);
            }

            if (BonusType != ResourceType.SoftCurrency1)
            {
                _output.Write(3, (uint)BonusType);
            }

            if (BonusPercent != default(int))
            {
                _output.Write(4, BonusPercent);
            }
        }
	}
}
