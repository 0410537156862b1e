/*
 * Describes a move sequence with an id, an activation distance and an obstacle list, stored in the
 * raksha stream under keys 1, 3, 30 and 40. The nested entries are read and written as whole
 * MoveSequenceItem and BossObstacleItem arrays.
 */
using System.ComponentModel;


namespace com.torvinex.pangolin.config
{
	public class MoveSequenceTemplate : raksha.RakshaItem
    {
        public string id = string.Empty;
        public MoveSequenceItem[] moves = new MoveSequenceItem[0];
        [DefaultValue(0f)]
        public float activationDistance;
        public BossObstacleItem[] obstacles = new BossObstacleItem[0];

        public MoveSequenceTemplate()
        {
        }

        public MoveSequenceTemplate(raksha.RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Each array key replaces the whole array rather than appending to it, so if key 30 or 40
        /// appears twice, the last one wins. Key 2 and any other key without a case fall through to
        /// Skip.
        /// </summary>
        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    id = _input.ReadString();
                    break;
                case 3:
                    activationDistance = _input.ReadFloat();
                    break;
                case 30:
                    moves = (MoveSequenceItem[])_input.ReadObjects(typeof(MoveSequenceItem));
                    break;
                case 40:
                    obstacles = (BossObstacleItem[])_input.ReadObjects(typeof(BossObstacleItem));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// The id is written even when it is empty, whereas activationDistance is left out at 0.
        /// Both arrays are written whenever they are non-null, which includes the empty arrays set
        /// by the initializers.
        /// </summary>
        public override void Write(raksha.ProtoOutput _output)
        {
            _output.Write(1, id);

            if (activationDistance != default(float))
            {
                _output.Write(3, activationDistance);
            }

            if (moves != null)
            {
                _output.Write(30, moves);
            }

            if (obstacles != null)
            {
                _output.Write(40, obstacles);
            }
        }
	}
}
