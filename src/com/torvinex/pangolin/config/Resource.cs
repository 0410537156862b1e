/*
 * Pairs a ResourceType with an integer amount. It is the unit used for reward lists such as
 * MissionTemplate.Rewards.
 */
namespace com.torvinex.pangolin.config
{
	public class Resource : raksha.RakshaItem
    {
        public ResourceType type;
        public int amount;

        public Resource()
        {
        }

        public Resource(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    type = (ResourceType)_input.ReadUint();
                    break;
                case 2:
                    amount = _input.ReadInt();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Each field is left out at its default, so a Resource of SoftCurrency1 with an amount of
        /// 0 writes no keys at all.
        /// </summary>
        public override void Write(raksha.ProtoOutput _output)
        {
            if (type != ResourceType.SoftCurrency1)
            {
                _output.Write(1, (uint)type);
            }

            if (amount != default(int))
            {
                _output.Write(2, amount);
            }
        }
	}
}
