/*
 * Holds one config entry with a single GangIcon string, which is read from and written to raksha's
 * keyed format under key 1.
 */
namespace com.torvinex.pangolin.config
{
	public class LeagueRoomTemplate : raksha.RakshaItem
    {
        public string GangIcon = string.Empty;

        public LeagueRoomTemplate()
        {
        }

        public LeagueRoomTemplate(raksha.RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Keys other than 1 go to Skip, so data that holds extra fields still reads. GangIcon
        /// keeps its empty default when key 1 is absent.
        /// </summary>
        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    GangIcon = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(GangIcon))
            {
                _output.Write(1, GangIcon);
            }
        }
	}
}
