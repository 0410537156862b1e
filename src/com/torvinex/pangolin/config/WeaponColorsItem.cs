/*
 * Pair of strings, Livery and Specular, read from keys 1 and 2; WeaponTemplate carries this record
 * as its key 9.
 */
using System.ComponentModel;

namespace com.torvinex.pangolin.config
{
	public class WeaponColorsItem : raksha.RakshaItem
    {
        [DefaultValue("")]
        public string Livery = string.Empty;
        [DefaultValue("")]
        public string Specular = string.Empty;

        public WeaponColorsItem()
        {
        }

        public WeaponColorsItem(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    Livery = _input.ReadString();
                    break;
                case 2:
                    Specular = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            // Both strings are optional: a null or empty value writes nothing, and a reader that
            // never sees the key keeps the empty-string initializer that DefaultValue names.
            if (!string.IsNullOrEmpty(Livery))
            {
                _output.Write(1, Livery);
            }

            if (!string.IsNullOrEmpty(Specular))
            {
                _output.Write(2, Specular);
            }
        }
	}
}
