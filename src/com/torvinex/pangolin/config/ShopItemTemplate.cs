/*
 * Holds one shop entry in the raksha keyed format: ReadKey assigns one field for each numeric key
 * from 1 to 7, and Write emits the same keys. Any other key goes to Skip, so input with extra keys
 * still loads.
 */
namespace com.torvinex.pangolin.config
{
	public class ShopItemTemplate : raksha.RakshaItem
    {
        public string Id = string.Empty;
        public string Name = string.Empty;
        public string Chest_id = string.Empty;
        /// <summary>
        /// Has no initializer, so it stays null unless key 4 is read or a caller assigns it.
        /// </summary>
        public Resource Cost;
        /// <summary>
        /// Both arrays start empty rather than null when their keys are never read.
        /// </summary>
        public Resource[] Contents = new Resource[0];
        public string ProductId = string.Empty;
        public Requirement[] Requirements = new Requirement[0];

        public ShopItemTemplate()
        {
        }

        public ShopItemTemplate(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    Id = _input.ReadString();
                    break;
                case 2:
                    Name = _input.ReadString();
                    break;
                case 3:
                    Chest_id = _input.ReadString();
                    break;
                case 4:
                    Cost = (Resource)_input.ReadObject(typeof(Resource));
                    break;
                case 5:
                    Contents = (Resource[])_input.ReadObjects(typeof(Resource));
                    break;
                case 6:
                    ProductId = _input.ReadString();
                    break;
                case 7:
                    Requirements = (Requirement[])_input.ReadObjects(typeof(Requirement));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            // Id, Cost and both arrays go to the writer without a check; only the three optional
            // strings are dropped when null or empty, which matches their empty-string
            // initializers.
            _output.Write(1, Id);

            if (!string.IsNullOrEmpty(Name))
            {
                _output.Write(2, Name);
            }

            if (!string.IsNullOrEmpty(Chest_id))
            {
                _output.Write(3, Chest_id);
            }

            _output.Write(4, Cost);
            _output.Write(5, Contents);

            if (!string.IsNullOrEmpty(ProductId))
            {
                _output.Write(6, ProductId);
            }

            _output.Write(7, Requirements);
        }
	}
}
