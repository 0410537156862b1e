/*
 * Describes a world pickup: an id, a prefab name, a size, and the kind and amount of resource it
 * grants. ReadKey fills these from keys 1 to 5. Write sends them back and skips any field equal to
 * the value named in its DefaultValue attribute.
 */
using System.ComponentModel;

namespace com.torvinex.pangolin.config
{
	public class PickupTemplate : raksha.RakshaItem
    {
        public string id = string.Empty;
        [DefaultValue("")]
        public string prefab = string.Empty;
        [DefaultValue(0f)]
        public float worldSize;
        /// <summary>
        /// Initialized to SoftCurrency1 so the field agrees with the value Write omits. An entry
        /// read without key 4 therefore comes back as SoftCurrency1.
        /// </summary>
        [DefaultValue(ResourceType.SoftCurrency1)]
        public ResourceType resourceType = ResourceType.SoftCurrency1;
        [DefaultValue(0)]
        public int amount;

        public PickupTemplate()
        {
        }

        public PickupTemplate(raksha.RakshaRoot root)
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
                    prefab = _input.ReadString();
                    break;
                case 3:
                    worldSize = _input.ReadFloat();
                    break;
                case 4:
                    resourceType = (ResourceType)_input.ReadUint();
                    break;
                case 5:
                    amount = _input.ReadInt();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            // id has no emptiness check and is always written.
            _output.Write(1, id);

            if (!string.IsNullOrEmpty(prefab))
            {
                _output.Write(2, prefab);
            }

            // The comparison is with 0f, so both 0f and -0f are left out and read back as 0f,
            // while NaN is written.
            if (worldSize != default(float))
            {
                _output.Write(3, worldSize);
            }

            if (resourceType != ResourceType.SoftCurrency1)
            {
                _output.Write(4, (uint)resourceType);
            }

            if (amount != default(int))
            {
                _output.Write(5, amount);
            }
        }
	}
}
