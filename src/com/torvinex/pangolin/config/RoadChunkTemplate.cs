/*
 * Describes a road chunk as a prefab name and a float length, stored as keys 1 and 2.
 */
using System.ComponentModel;

namespace com.torvinex.pangolin.config
{
	public class RoadChunkTemplate : raksha.RakshaItem
    {
        [DefaultValue("")]
        public string prefab = string.Empty;
        /// <summary>
        /// Matches the value Write omits, so a length of 0 writes nothing and reads back as 0.
        /// </summary>
        [DefaultValue(0f)]
        public float length;

        public RoadChunkTemplate()
        {
        }

        public RoadChunkTemplate(raksha.RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Keys other than 1 and 2 go to Skip, so extra data in an entry does not stop the read.
        /// </summary>
        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    prefab = _input.ReadString();
                    break;
                case 2:
                    length = _input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(prefab))
            {
                _output.Write(1, prefab);
            }

            if (length != default(float))
            {
                _output.Write(2, length);
            }
        }
	}
}
