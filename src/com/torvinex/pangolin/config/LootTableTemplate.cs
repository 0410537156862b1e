/*
 * Names one loot table by its id string, stored under key 1 of raksha's keyed format.
 */
namespace com.torvinex.pangolin.config
{
	public class LootTableTemplate : raksha.RakshaItem
    {
        public string id = string.Empty;

        public LootTableTemplate()
        {
        }

        public LootTableTemplate(raksha.RakshaRoot root)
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
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            // The id has no emptiness check and is always written, so every written entry carries
            // key 1.
            _output.Write(1, id);
        }
	}
}
