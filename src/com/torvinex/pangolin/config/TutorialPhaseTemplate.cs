/*
 * One tutorial phase record, where key 1 is the id string and key 2 is a checkpoint flag.
 */
namespace com.torvinex.pangolin.config
{
	public class TutorialPhaseTemplate : raksha.RakshaItem
    {
        public string id = string.Empty;
        public bool IsCheckpoint;

        public TutorialPhaseTemplate()
        {
        }

        public TutorialPhaseTemplate(raksha.RakshaRoot root)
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
                    IsCheckpoint = _input.ReadBool();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            // The id is always written, but the flag only when true, so false is carried by the
            // key's absence and the field's default.
            _output.Write(1, id);

            if (IsCheckpoint)
            {
                _output.Write(2, IsCheckpoint);
            }
        }
	}
}
