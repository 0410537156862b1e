/*
 * Defines a loading screen as a prefab name and gathers such screens into one config list.
 * LoadingScreenConfig reads key 1 as an array of LoadingScreenTemplate, and each of those reads
 * its own key 1 as the prefab string. Write follows the same path in reverse.
 */
namespace com.torvinex.pangolin.config
{
	public class LoadingScreenTemplate : raksha.RakshaItem
    {
        public string prefab = string.Empty;

        public LoadingScreenTemplate()
        {
        }

        public LoadingScreenTemplate(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    prefab = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// An empty prefab writes no key, and it reads back as the empty initializer.
        /// </summary>
        public override void Write(raksha.ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(prefab))
            {
                _output.Write(1, prefab);
            }
        }
	}

	public class LoadingScreenConfig : raksha.RakshaItem
    {
        /// <summary>
        /// Starts as an empty array rather than null when no key 1 has been read.
        /// </summary>
        public LoadingScreenTemplate[] LoadingScreens = new LoadingScreenTemplate[0];

        public LoadingScreenConfig()
        {
        }

        public LoadingScreenConfig(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    LoadingScreens = (LoadingScreenTemplate[])_input.ReadObjects(typeof(LoadingScreenTemplate));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            // The array is written whatever its length, unlike the prefab string, which is skipped
            // when empty.
            _output.Write(1, LoadingScreens);
        }
	}
}
