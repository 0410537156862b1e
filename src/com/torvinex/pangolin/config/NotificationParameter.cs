/*
 * Holds one name and value string pair, stored under keys 2 and 3.
 */
using System.ComponentModel;

namespace com.torvinex.pangolin.config
{
	public class NotificationParameter : raksha.RakshaItem
    {
        [DefaultValue("")]
        public string name = string.Empty;
        [DefaultValue("")]
        public string value = string.Empty;

        public NotificationParameter()
        {
        }

        public NotificationParameter(raksha.RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Key 1 has no case here, so it goes to Skip like any other unknown key.
        /// </summary>
        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 2:
                    name = _input.ReadString();
                    break;
                case 3:
                    value = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Null or empty strings are left out. On read, the initializers supply empty strings, so a
        /// null field comes back as an empty string.
        /// </summary>
        public override void Write(raksha.ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(name))
            {
                _output.Write(2, name);
            }

            if (!string.IsNullOrEmpty(value))
            {
                _output.Write(3, value);
            }
        }
	}
}
