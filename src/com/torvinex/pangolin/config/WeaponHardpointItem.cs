/*
 * One mount point on a weapon system, holding an upgrade reference, a buff flag, the ids of the
 * weapons fitted there, and a position and distance. WeaponSystemItem reads a list of these under
 * its key 3, and keys 1 to 5 here map one to one onto the fields.
 */
using System.ComponentModel;

namespace com.torvinex.pangolin.config
{
	public class WeaponHardpointItem : raksha.RakshaItem
    {
        [DefaultValue("")]
        public string upgradeRef = string.Empty;
        [DefaultValue(false)]
        public bool affectedByBuffs;
        /// <summary>
        /// weaponIds has no DefaultValue and is always written, even when empty.
        /// </summary>
        public string[] weaponIds = new string[0];
        [DefaultValue(0f)]
        public float position;
        [DefaultValue(0f)]
        public float distance;

        public WeaponHardpointItem()
        {
        }

        public WeaponHardpointItem(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    upgradeRef = _input.ReadString();
                    break;
                case 2:
                    affectedByBuffs = _input.ReadBool();
                    break;
                case 3:
                    weaponIds = _input.ReadStrings();
                    break;
                case 4:
                    position = _input.ReadFloat();
                    break;
                case 5:
                    distance = _input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(upgradeRef))
            {
                _output.Write(1, upgradeRef);
            }

            if (affectedByBuffs)
            {
                _output.Write(2, affectedByBuffs);
            }

            // Unlike the other four fields, the id list is emitted without a check, so an empty
            // list still produces key 3.
            _output.Write(3, weaponIds);

            // A zero position or distance is left out, so an absent key leaves the field at its 0
            // initializer.
            if (position != default(float))
            {
                _output.Write(4, position);
            }

            if (distance != default(float))
            {
                _output.Write(5, distance);
            }
        }
	}
}
