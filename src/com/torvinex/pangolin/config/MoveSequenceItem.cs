/*
 * Holds one step of a move sequence as four float values and converts it to and from the raksha
 * key stream. ReadKey maps keys 1 to 4 onto the fields, and Write emits the same keys for any
 * field that is not 0.
 */
using System.ComponentModel;

namespace com.torvinex.pangolin.config
{
	public class MoveSequenceItem : raksha.RakshaItem
    {
        [DefaultValue(0f)]
        public float position;
        [DefaultValue(0f)]
        public float distance;
        [DefaultValue(0f)]
        public float stayDuration;
        [DefaultValue(0f)]
        public float travelDuration;

        public MoveSequenceItem()
        {
        }

        public MoveSequenceItem(raksha.RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Runs once for each key in the stream. If a key is absent, its field stays at 0, so Write
        /// can leave out zero values and nothing is lost on read. Unknown keys go to Skip.
        /// </summary>
        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    position = _input.ReadFloat();
                    break;
                case 2:
                    distance = _input.ReadFloat();
                    break;
                case 3:
                    stayDuration = _input.ReadFloat();
                    break;
                case 4:
                    travelDuration = _input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// A field equal to 0f writes nothing, so an all-zero item produces no keys at all. The key
        /// numbers here must stay identical to those in ReadKey.
        /// </summary>
        public override void Write(raksha.ProtoOutput _output)
        {
            if (position != default(float))
            {
                _output.Write(1, position);
            }

            if (distance != default(float))
            {
                _output.Write(2, distance);
            }

            if (stayDuration != default(float))
            {
                _output.Write(3, stayDuration);
            }

            if (travelDuration != default(float))
            {
                _output.Write(4, travelDuration);
            }
        }
	}
}
