/*
 * Holds naming rules: a minimum and maximum character count, a list of equivalent characters and
 * an array of WordSanitizations entries. The count defaults 3 and 12 appear in the initializers,
 * the attributes and the Write checks, and all three places must agree for a value to round-trip.
 */
using System.ComponentModel;

namespace com.torvinex.pangolin.config
{
	public class NameConfig : raksha.RakshaItem
    {
        [DefaultValue(3)]
        public int MinimumCharacters = 3;
        [DefaultValue(12)]
        public int MaximumCharacters = 12;
        public string[] EquivalentCharacters = new string[0];
        public WordSanitizations[] BadWords = new WordSanitizations[0];

        public NameConfig()
        {
        }

        public NameConfig(raksha.RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Keys 1 and 2 use ReadIntZ, which pairs with the WriteZ calls in Write, so both sides
        /// must change together. Keys 3 and 4 replace the whole arrays.
        /// </summary>
        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    MinimumCharacters = _input.ReadIntZ();
                    break;
                case 2:
                    MaximumCharacters = _input.ReadIntZ();
                    break;
                case 3:
                    EquivalentCharacters = _input.ReadStrings();
                    break;
                case 4:
                    BadWords = (WordSanitizations[])_input.ReadObjects(typeof(WordSanitizations));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// A limit equal to 3 or 12 writes nothing, and on read the initializer value stays in
        /// place. EquivalentCharacters is written with no null check, while BadWords is written
        /// only when non-null.
        /// </summary>
        public override void Write(raksha.ProtoOutput _output)
        {
            if (MinimumCharacters != 3)
            {
                _output.WriteZ(1, MinimumCharacters);
            }

            if (MaximumCharacters != 12)
            {
                _output.WriteZ(2, MaximumCharacters);
            }

            _output.Write(3, EquivalentCharacters);

            if (BadWords != null)
            {
                _output.Write(4, BadWords);
            }
        }
	}
}
