/*
 * Defines race boosts and the shop upsells offered with them. RaceBoostTemplate carries display
 * data, an ordering number, a currency type, an array of RaceBoostUpsellItem and a link to a
 * PlayerBuffTemplate by buff_id. Each upsell links to a ShopItemTemplate by shopItem_id. Both
 * links are stored as ids and turned into objects on first use through GetDb<GameConfig>()
 * lookups, with the resolved object cached beside its id.
 */
using JsonFx.Json;


namespace com.torvinex.pangolin.config
{
	public class RaceBoostTemplate : raksha.RakshaItem
    {
        public string id = string.Empty;
        /// <summary>
        /// False is the unwritten default, so only a true value produces key 2.
        /// </summary>
        public bool enabled;
        public int order;
        public string name = string.Empty;
        public string description = string.Empty;
        public string image = string.Empty;
        public string backgroundColour = string.Empty;
        /// <summary>
        /// Has no initializer. Write leaves it out when it equals SoftCurrency1.
        /// </summary>
        public ResourceType quantityCurrency;
        /// <summary>
        /// Read from key 9 as an array of RaceBoostUpsellItem, and each item decodes its own
        /// shopItem_id.
        /// </summary>
        public RaceBoostUpsellItem[] upsells = new RaceBoostUpsellItem[0];
        public string buff_id = string.Empty;

        /// <summary>
        /// Cache for buff. It is refreshed from buff_id through GetPlayerBuffDatabaseById when
        /// _IsPropertyDirty returns true.
        /// </summary>
        private PlayerBuffTemplate _buff;

        [JsonIgnore]
        public PlayerBuffTemplate buff
        {
            get
            {
                if (_IsPropertyDirty(_buff, buff_id))
                {
                    _buff = GetDb<GameConfig>().GetPlayerBuffDatabaseById(buff_id);
                }

                return _buff;
            }

            // Assigning a buff copies its id into buff_id, and assigning null leaves buff_id
            // empty.
            set
            {
                buff_id = (value != null ? value.id : string.Empty);
                _buff = value;
            }
        }

        public RaceBoostTemplate()
        {
        }

        public RaceBoostTemplate(raksha.RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Keys 1 to 10 map one to one onto the stored fields in declaration order. Any other key
        /// goes to Skip.
        /// </summary>
        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    id = _input.ReadString();
                    break;
                case 2:
                    enabled = _input.ReadBool();
                    break;
                case 3:
                    order = _input.ReadInt();
                    break;
                case 4:
                    name = _input.ReadString();
                    break;
                case 5:
                    description = _input.ReadString();
                    break;
                case 6:
                    image = _input.ReadString();
                    break;
                case 7:
                    backgroundColour = _input.ReadString();
                    break;
                case 8:
                    quantityCurrency = (ResourceType)_input.ReadUint();
                    break;
                case 9:
                    upsells = (RaceBoostUpsellItem[])_input.ReadObjects(typeof(RaceBoostUpsellItem));
                    break;
                case 10:
                    buff_id = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            // id is always written. Every other scalar is left out when it equals false, 0, an
            // empty string or SoftCurrency1.
            _output.Write(1, id);

            if (enabled)
            {
                _output.Write(2, enabled);
            }

            if (order != default(int))
            {
                _output.Write(3, order);
            }

            if (!string.IsNullOrEmpty(name))
            {
                _output.Write(4, name);
            }

            if (!string.IsNullOrEmpty(description))
            {
                _output.Write(5, description);
            }

            if (!string.IsNullOrEmpty(image))
            {
                _output.Write(6, image);
            }

            if (!string.IsNullOrEmpty(backgroundColour))
            {
                _output.Write(7, backgroundColour);
            }

            if (quantityCurrency != ResourceType.SoftCurrency1)
            {
                _output.Write(8, (uint)quantityCurrency);
            }

            // upsells is written with no null or length check.
            _output.Write(9, upsells);

            if (!string.IsNullOrEmpty(buff_id))
            {
                _output.Write(10, buff_id);
            }
        }
	}

	public class RaceBoostUpsellItem : raksha.RakshaItem
    {
        public string shopItem_id = string.Empty;

        /// <summary>
        /// Cache for shopItem, filled through GetShopItemById when _IsPropertyDirty returns true.
        /// </summary>
        private ShopItemTemplate _shopItem;

        [JsonIgnore]
        public ShopItemTemplate shopItem
        {
            get
            {
                if (_IsPropertyDirty(_shopItem, shopItem_id))
                {
                    _shopItem = GetDb<GameConfig>().GetShopItemById(shopItem_id);
                }

                return _shopItem;
            }

            set
            {
                // ShopItemTemplate exposes its id as Id, so the setter reads Id here rather than
                // id.
                shopItem_id = (value != null ? value.Id : string.Empty);
                _shopItem = value;
            }
        }

        public RaceBoostUpsellItem()
        {
        }

        public RaceBoostUpsellItem(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    shopItem_id = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// An empty shopItem_id writes no key, and it reads back as the empty initializer.
        /// </summary>
        public override void Write(raksha.ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(shopItem_id))
            {
                _output.Write(1, shopItem_id);
            }
        }
	}
}
