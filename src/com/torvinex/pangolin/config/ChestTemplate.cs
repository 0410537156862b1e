/*
 * Names a chest by id and lists its Resource contents. Both fields are written unconditionally
 * under keys 1 and 2 and read back by key, and other keys are skipped.
 */
namespace com.torvinex.pangolin.config
{
	public class ChestTemplate : raksha.RakshaItem
    {
        public string id = string.Empty;
        public Resource[] Contents = new Resource[0];

        public ChestTemplate()
        {
        }

        public ChestTemplate(raksha.RakshaRoot root)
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
                    // The array read replaces the initial empty one, so when key 2 is absent
                    // Contents stays an empty array, not null.
                    Contents = (Resource[])_input.ReadObjects(typeof(Resource));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            _output.Write(1, id);
            _output.Write(2, Contents);
        }
	}
}
