/*
 * Holds the XP a player needs for one level, as a single integer under key 1.
 */
namespace com.torvinex.pangolin.config
{
	public class PlayerLevelTemplate : raksha.RakshaItem
    {
        public int XpRequired;

        public PlayerLevelTemplate()
        {
        }

        public PlayerLevelTemplate(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    XpRequired = _input.ReadInt();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// An XpRequired of 0 writes nothing, and reading an entry without key 1 leaves the field
        /// at 0, so the value survives a write and read.
        /// </summary>
        public override void Write(raksha.ProtoOutput _output)
        {
            if (XpRequired != default(int))
            {
                _output.Write(1, XpRequired);
            }
        }
	}
}
