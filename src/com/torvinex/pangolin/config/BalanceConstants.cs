/*
 * Holds four float spawn-interval settings and converts them to and from the raksha keyed format
 * under keys 1 to 4. ReadKey fills fields by key and hands any other key to Skip. Write emits only
 * the fields that differ from zero, so a zero value and an absent key read back the same.
 */
using System.ComponentModel;

namespace com.torvinex.pangolin.config
{
	public class BalanceConstants : raksha.RakshaItem
    {
        [DefaultValue(0f)]
        public float BossMinSpawnInterval;
        [DefaultValue(0f)]
        public float BossMaxSpawnInterval;
        [DefaultValue(0f)]
        public float TransformationMinSpawnInterval;
        [DefaultValue(0f)]
        public float TransformationMaxSpawnInterval;

        public BalanceConstants()
        {
        }

        public BalanceConstants(raksha.RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Keys map one to one onto fields, and an unknown key is consumed with Skip rather than
        /// read into a field. If the same key arrives twice, the later value overwrites the
        /// earlier.
        /// </summary>
        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    BossMinSpawnInterval = _input.ReadFloat();
                    break;
                case 2:
                    BossMaxSpawnInterval = _input.ReadFloat();
                    break;
                case 3:
                    TransformationMinSpawnInterval = _input.ReadFloat();
                    break;
                case 4:
                    TransformationMaxSpawnInterval = _input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// A field equal to 0f is not written, matching the DefaultValue(0f) attributes. A value of
        /// -0f also compares equal to zero and is dropped.
        /// </summary>
        public override void Write(raksha.ProtoOutput _output)
        {
            if (BossMinSpawnInterval != default(float))
            {
                _output.Write(1, BossMinSpawnInterval);
            }

            if (BossMaxSpawnInterval != default(float))
            {
                _output.Write(2, BossMaxSpawnInterval);
            }

            if (TransformationMinSpawnInterval != default(float))
            {
                _output.Write(3, TransformationMinSpawnInterval);
            }

            if (TransformationMaxSpawnInterval != default(float))
            {
                _output.Write(4, TransformationMaxSpawnInterval);
            }
        }
	}
}
