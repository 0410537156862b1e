/*
 * Weapon layout of a vehicle: a mount position and distance plus an array of hardpoints, each
 * decoded as a nested WeaponHardpointItem record. VehicleTemplate carries it under key 24.
 */
using System.ComponentModel;

namespace com.torvinex.pangolin.config
{
	public class WeaponSystemItem : raksha.RakshaItem
    {
        [DefaultValue(0f)]
        public float MountPosition;
        [DefaultValue(0f)]
        public float MountDistance;
        /// <summary>
        /// Starts empty; Write still emits an empty array, and only a null assignment drops key 3.
        /// </summary>
        public WeaponHardpointItem[] weaponHardpoints = new WeaponHardpointItem[0];

        public WeaponSystemItem()
        {
        }

        public WeaponSystemItem(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    MountPosition = _input.ReadFloat();
                    break;
                case 2:
                    MountDistance = _input.ReadFloat();
                    break;
                case 3:
                    weaponHardpoints = (WeaponHardpointItem[])_input.ReadObjects(typeof(WeaponHardpointItem));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            // Mount values of exactly 0, or -0, are omitted, matching the 0f DefaultValue.
            if (MountPosition != default(float))
            {
                _output.Write(1, MountPosition);
            }

            if (MountDistance != default(float))
            {
                _output.Write(2, MountDistance);
            }

            if (weaponHardpoints != null)
            {
                _output.Write(3, weaponHardpoints);
            }
        }
	}
}
