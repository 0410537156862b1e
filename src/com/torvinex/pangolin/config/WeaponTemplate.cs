/*
 * Defines one weapon: asset names for the weapon and its projectile, damage, speed, fire rate, how
 * many hits it allows, a targeting mode and an optional colour record. ReadKey maps keys 1 to 9
 * onto these fields. Write emits id always and every other field only when it differs from its
 * initializer, which the DefaultValue attributes repeat.
 */
using System.ComponentModel;

namespace com.torvinex.pangolin.config
{
	public class WeaponTemplate : raksha.RakshaItem
    {
        public string id = string.Empty;
        [DefaultValue("")]
        public string prefab = string.Empty;
        [DefaultValue("")]
        public string projectilePrefab = string.Empty;
        [DefaultValue(0f)]
        public float damage;
        [DefaultValue(0f)]
        public float speed;
        [DefaultValue(0f)]
        public float fireRate;
        /// <summary>
        /// allowedHits starts at 1, not 0, so Write checks against 1: a weapon with 1 hit writes no
        /// key 7, while 0 is written explicitly.
        /// </summary>
        [DefaultValue(1)]
        public int allowedHits = 1;
        [DefaultValue(TargetType.Fixed)]
        public TargetType targetType = TargetType.Fixed;
        /// <summary>
        /// Has no initializer, so Colors is null unless key 9 is read or a caller assigns it, and
        /// Write skips it while null.
        /// </summary>
        public WeaponColorsItem Colors;

        public WeaponTemplate()
        {
        }

        public WeaponTemplate(raksha.RakshaRoot root)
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
                    projectilePrefab = _input.ReadString();
                    break;
                case 4:
                    damage = _input.ReadFloat();
                    break;
                case 5:
                    speed = _input.ReadFloat();
                    break;
                case 6:
                    fireRate = _input.ReadFloat();
                    break;
                case 7:
                    allowedHits = _input.ReadInt();
                    break;
                case 8:
                    // The target type is read as an unsigned integer and cast without a range
                    // check.
                    targetType = (TargetType)_input.ReadUint();
                    break;
                case 9:
                    Colors = (WeaponColorsItem)_input.ReadObject(typeof(WeaponColorsItem));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            // id is written unconditionally, so even an empty id produces key 1.
            _output.Write(1, id);

            if (!string.IsNullOrEmpty(prefab))
            {
                _output.Write(2, prefab);
            }

            if (!string.IsNullOrEmpty(projectilePrefab))
            {
                _output.Write(3, projectilePrefab);
            }

            // Damage, speed and fire rate are omitted when zero; NaN is not equal to 0, so it is
            // written.
            if (damage != default(float))
            {
                _output.Write(4, damage);
            }

            if (speed != default(float))
            {
                _output.Write(5, speed);
            }

            if (fireRate != default(float))
            {
                _output.Write(6, fireRate);
            }

            if (allowedHits != 1)
            {
                _output.Write(7, allowedHits);
            }

            if (targetType != TargetType.Fixed)
            {
                _output.Write(8, (uint)targetType);
            }

            if (Colors != null)
            {
                _output.Write(9, Colors);
            }
        }
	}
}
