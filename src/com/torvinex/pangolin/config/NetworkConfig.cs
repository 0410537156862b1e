/*
 * Holds two purchase timeouts, a profile send interval and a level threshold named
 * ShowOptionalUpgradeMinLevel. Each value's default is set in its initializer, repeated in its
 * DefaultValue attribute and used by Write to decide whether to emit the key.
 */
using System.ComponentModel;

namespace com.torvinex.pangolin.config
{
	public class NetworkConfig : raksha.RakshaItem
    {
        [DefaultValue(5000)]
        public int StartPurchaseTimeout = 5000;
        [DefaultValue(5000)]
        public int ConsumePurchaseTimeout = 5000;
        [DefaultValue(300)]
        public int ProfileSendNominalInterval = 300;
        [DefaultValue(0)]
        public int ShowOptionalUpgradeMinLevel;

        public NetworkConfig()
        {
        }

        public NetworkConfig(raksha.RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Plain ReadInt pairs with the plain Write calls below. A missing key keeps the
        /// initializer value: with no key 3, for example, ProfileSendNominalInterval stays at 300.
        /// </summary>
        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    StartPurchaseTimeout = _input.ReadInt();
                    break;
                case 2:
                    ConsumePurchaseTimeout = _input.ReadInt();
                    break;
                case 3:
                    ProfileSendNominalInterval = _input.ReadInt();
                    break;
                case 4:
                    ShowOptionalUpgradeMinLevel = _input.ReadInt();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// A key is emitted only when its value differs from the default: a StartPurchaseTimeout of
        /// 5000 writes nothing, while 6000 writes key 1. To change a default, update the
        /// initializer, the attribute and this comparison together.
        /// </summary>
        public override void Write(raksha.ProtoOutput _output)
        {
            if (StartPurchaseTimeout != 5000)
            {
                _output.Write(1, StartPurchaseTimeout);
            }

            if (ConsumePurchaseTimeout != 5000)
            {
                _output.Write(2, ConsumePurchaseTimeout);
            }

            if (ProfileSendNominalInterval != 300)
            {
                _output.Write(3, ProfileSendNominalInterval);
            }

            if (ShowOptionalUpgradeMinLevel != 0)
            {
                _output.Write(4, ShowOptionalUpgradeMinLevel);
            }
        }
	}
}
