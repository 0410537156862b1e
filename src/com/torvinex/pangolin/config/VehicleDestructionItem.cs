/*
 * Wraps the list of DestructionItem entries for a vehicle under key 1; VehicleTemplate reads and
 * writes it as its nested key 23.
 */
namespace com.torvinex.pangolin.config
{
	public class VehicleDestructionItem : raksha.RakshaItem
    {
        public DestructionItem[] destructionLevels = new DestructionItem[0];

        public VehicleDestructionItem()
        {
        }

        public VehicleDestructionItem(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    destructionLevels = (DestructionItem[])_input.ReadObjects(typeof(DestructionItem));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            // The array starts empty, so only an explicit null assignment skips key 1; an empty
            // array is still written.
            if (destructionLevels != null)
            {
                _output.Write(1, destructionLevels);
            }
        }
	}
}
