/*
 * Defines a weighted sequence of obstacles with an id, distance and spawn cooldown values, a
 * flippable flag and five lane flags. The nested ObstacleSequenceItem entries are read and written
 * as a single array under key 6. All six booleans here default to true, so each is written only
 * when it is false.
 */
using System.ComponentModel;

namespace com.torvinex.pangolin.config
{
	public class ObstacleSequenceTemplate : raksha.RakshaItem
    {
        /// <summary>
        /// Written under key 1 even when empty.
        /// </summary>
        public string id = string.Empty;
        [DefaultValue(0f)]
        public float disableVehicleSpawningDistance;
        [DefaultValue(0f)]
        public float minSpawnCooldownDistance;
        [DefaultValue(0f)]
        public float maxSpawnCooldownDistance;
        /// <summary>
        /// Reading key 6 replaces the whole array; Write emits it whenever it is non-null.
        /// </summary>
        public ObstacleSequenceItem[] obstacles = new ObstacleSequenceItem[0];
        [DefaultValue(0f)]
        public float minDistance;
        [DefaultValue(0f)]
        public float weighting;
        /// <summary>
        /// The true initializers matter: ReadKey assigns only the keys that are present, so a
        /// missing key 9, or a missing key 20 to 24, leaves that flag true.
        /// </summary>
        [DefaultValue(true)]
        public bool flippable = true;
        [DefaultValue(true)]
        public bool disableLane1 = true;
        [DefaultValue(true)]
        public bool disableLane2 = true;
        [DefaultValue(true)]
        public bool disableLane3 = true;
        [DefaultValue(true)]
        public bool disableLane4 = true;
        [DefaultValue(true)]
        public bool disableLane5 = true;

        public ObstacleSequenceTemplate()
        {
        }

        public ObstacleSequenceTemplate(raksha.RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Key 2 and keys 10 to 19 have no case and go to Skip. The lane flags use keys 20 to 24 in
        /// lane order, from 20 for disableLane1 to 24 for disableLane5.
        /// </summary>
        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    id = _input.ReadString();
                    break;
                case 3:
                    disableVehicleSpawningDistance = _input.ReadFloat();
                    break;
                case 4:
                    minSpawnCooldownDistance = _input.ReadFloat();
                    break;
                case 5:
                    maxSpawnCooldownDistance = _input.ReadFloat();
                    break;
                case 6:
                    obstacles = (ObstacleSequenceItem[])_input.ReadObjects(typeof(ObstacleSequenceItem));
                    break;
                case 7:
                    minDistance = _input.ReadFloat();
                    break;
                case 8:
                    weighting = _input.ReadFloat();
                    break;
                case 9:
                    flippable = _input.ReadBool();
                    break;
                case 20:
                    disableLane1 = _input.ReadBool();
                    break;
                case 21:
                    disableLane2 = _input.ReadBool();
                    break;
                case 22:
                    disableLane3 = _input.ReadBool();
                    break;
                case 23:
                    disableLane4 = _input.ReadBool();
                    break;
                case 24:
                    disableLane5 = _input.ReadBool();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Floats are left out at 0, the obstacles array is written whenever non-null, and the
        /// booleans are written only when false. For example, a template with disableLane3 false
        /// and everything else at its default writes keys 1, 6 and 22.
        /// </summary>
        public override void Write(raksha.ProtoOutput _output)
        {
            _output.Write(1, id);

            if (disableVehicleSpawningDistance != default(float))
            {
                _output.Write(3, disableVehicleSpawningDistance);
            }

            if (minSpawnCooldownDistance != default(float))
            {
                _output.Write(4, minSpawnCooldownDistance);
            }

            if (maxSpawnCooldownDistance != default(float))
            {
                _output.Write(5, maxSpawnCooldownDistance);
            }

            if (obstacles != null)
            {
                _output.Write(6, obstacles);
            }

            if (minDistance != default(float))
            {
                _output.Write(7, minDistance);
            }

            if (weighting != default(float))
            {
                _output.Write(8, weighting);
            }

            if (!flippable)
            {
                _output.Write(9, flippable);
            }

            // Keys 20 to 24 follow the same rule for each lane: a key is written only when its
            // flag has been cleared to false.
            if (!disableLane1)
            {
                _output.Write(20, disableLane1);
            }

            if (!disableLane2)
            {
                _output.Write(21, disableLane2);
            }

            if (!disableLane3)
            {
                _output.Write(22, disableLane3);
            }

            if (!disableLane4)
            {
                _output.Write(23, disableLane4);
            }

            if (!disableLane5)
            {
                _output.Write(24, disableLane5);
            }
        }
	}
}
