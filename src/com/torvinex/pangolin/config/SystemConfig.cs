/*
 * App-wide settings record with a string list under key 1 and a single string under key 2; both
 * are read by key and written back in the same order.
 */
namespace com.torvinex.pangolin.config
{
	public class SystemConfig : raksha.RakshaItem
    {
        public string[] UnsupportedDeviceModels = new string[0];
        public string CCSEmailAddress = string.Empty;

        public SystemConfig()
        {
        }

        public SystemConfig(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    UnsupportedDeviceModels = _input.ReadStrings();
                    break;
                case 2:
                    CCSEmailAddress = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            // The list is written even when empty, while the string is omitted when null or empty,
            // which matches its initializer.
            _output.Write(1, UnsupportedDeviceModels);

            if (!string.IsNullOrEmpty(CCSEmailAddress))
            {
                _output.Write(2, CCSEmailAddress);
            }
        }
	}
}
