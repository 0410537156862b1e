/*
 * Describes one livery as a mask string and an icon string, which travel through raksha's keyed
 * format as keys 1 and 2.
 */
using System.ComponentModel;

namespace com.torvinex.pangolin.config
{
	public class LiveryItem : raksha.RakshaItem
    {
        [DefaultValue("")]
        public string mask = string.Empty;
        [DefaultValue("")]
        public string icon = string.Empty;

        public LiveryItem()
        {
        }

        public LiveryItem(raksha.RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Any key other than 1 or 2 goes to Skip. A key that never appears leaves its field as the
        /// empty string.
        /// </summary>
        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    mask = _input.ReadString();
                    break;
                case 2:
                    icon = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Empty strings are left out, in line with the DefaultValue attributes, so an entry
        /// written with both fields empty reads back with the same empty fields.
        /// </summary>
        public override void Write(raksha.ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(mask))
            {
                _output.Write(1, mask);
            }

            if (!string.IsNullOrEmpty(icon))
            {
                _output.Write(2, icon);
            }
        }
	}
}
