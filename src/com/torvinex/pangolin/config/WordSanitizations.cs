/*
 * Wraps one word string under key 1 as a keyed record.
 */
namespace com.torvinex.pangolin.config
{
	public class WordSanitizations : raksha.RakshaItem
    {
        public string word = string.Empty;

        public WordSanitizations()
        {
        }

        public WordSanitizations(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    word = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            // An empty or null word writes nothing, so a record holding the empty-string default
            // serializes to no keys at all.
            if (!string.IsNullOrEmpty(word))
            {
                _output.Write(1, word);
            }
        }
	}
}
