/*
 * Defines a drone by id, prefab name and an array of WeaponHardpointItem, and converts it to and
 * from the raksha keyed format. Key 3 and any unknown key are skipped on read.
 */
using System.ComponentModel;

namespace com.torvinex.pangolin.config
{
	public class DroneTemplate : raksha.RakshaItem
    {
        public string id = string.Empty;
        [DefaultValue("")]
        public string prefab = string.Empty;
        public WeaponHardpointItem[] weaponHardpoints = new WeaponHardpointItem[0];

        public DroneTemplate()
        {
        }

        public DroneTemplate(raksha.RakshaRoot root)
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
                case 4:
                    // The array read replaces the initial empty one, so without key 4 the drone
                    // keeps zero hardpoints rather than null.
                    weaponHardpoints = (WeaponHardpointItem[])_input.ReadObjects(typeof(WeaponHardpointItem));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            _output.Write(1, id);

            if (!string.IsNullOrEmpty(prefab))
            {
                _output.Write(2, prefab);
            }

            // Only a null array is left out; an empty array is still passed to Write. id is
            // written even when empty.
            if (weaponHardpoints != null)
            {
                _output.Write(4, weaponHardpoints);
            }
        }
	}
}
