/*
 * Holds one id and text pair of a raksha config, stored under keys 1 and 2.
 */
namespace com.torvinex.sharedlang
{
	public class Translation : raksha.RakshaItem
    {
        public string id = string.Empty;
        public string text = string.Empty;

        public Translation()
        {
        }

        public Translation(raksha.RakshaRoot root)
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
                    text = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            // The id is always written, even when it is empty.
            _output.Write(1, id);

            // An empty or null text is not written, so reading leaves the string.Empty default and
            // a null text comes back empty.
            if (!string.IsNullOrEmpty(text))
            {
                _output.Write(2, text);
            }
        }
	}
}
