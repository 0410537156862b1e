/*
 * Holds a prefab name and a pair of float health thresholds, read by keys 1 to 3 with other keys
 * skipped. Write omits an empty prefab and zero thresholds, which a fresh reader restores from its
 * initializers, so a round trip keeps the values.
 */
using System.ComponentModel;

namespace com.torvinex.pangolin.config
{
	public class DestructionItem : raksha.RakshaItem
    {
        [DefaultValue("")]
        public string prefab = string.Empty;
        [DefaultValue(0f)]
        public float minHealthThreshold;
        [DefaultValue(0f)]
        public float maxHealthThreshold;

        public DestructionItem()
        {
        }

        public DestructionItem(raksha.RakshaRoot root)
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
                case 2:
                    minHealthThreshold = _input.ReadFloat();
                    break;
                case 3:
                    maxHealthThreshold = _input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            // A null prefab is also omitted and comes back as the empty string.
            if (!string.IsNullOrEmpty(prefab))
            {
                _output.Write(1, prefab);
            }

            // -0f equals zero in this test and is not written.
            if (minHealthThreshold != default(float))
            {
                _output.Write(2, minHealthThreshold);
            }

            if (maxHealthThreshold != default(float))
            {
                _output.Write(3, maxHealthThreshold);
            }
        }
	}
}
