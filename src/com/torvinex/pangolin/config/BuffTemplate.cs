/*
 * Describes one buff, keyed by id, with flags, a lifetime kind, an effect name and float
 * modifiers, and converts it to and from the raksha keyed format. Keys 6, 7 and 10 have no field,
 * so ReadKey skips them like any unknown key. Write leaves out every field but id when it equals
 * its initializer, so a fresh object reading the output ends in the same state.
 */
using System.ComponentModel;

namespace com.torvinex.pangolin.config
{
	public class BuffTemplate : raksha.RakshaItem
    {
        /// <summary>
        /// Written under key 1 even when empty, unlike every other field here.
        /// </summary>
        public string id = string.Empty;
        [DefaultValue(MissionTagType.None)]
        public MissionTagType missionTag = MissionTagType.None;
        [DefaultValue(false)]
        public bool screenWipe;
        [DefaultValue(BuffLifetimeType.Race)]
        public BuffLifetimeType lifeTimeType = BuffLifetimeType.Race;
        [DefaultValue("")]
        public string effect = string.Empty;
        [DefaultValue(0f)]
        public float damageModifier;
        [DefaultValue(0f)]
        public float scoreModifier;
        [DefaultValue(0f)]
        public float collisionScaleModifier;
        [DefaultValue(false)]
        public bool piercing;
        [DefaultValue(0f)]
        public float shield;

        public BuffTemplate()
        {
        }

        public BuffTemplate(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    id = _input.ReadString();
                    break;
                case 2:
                    // The uint is cast straight to the enum, so a number with no named member is
                    // kept as is rather than rejected.
                    missionTag = (MissionTagType)_input.ReadUint();
                    break;
                case 3:
                    screenWipe = _input.ReadBool();
                    break;
                case 4:
                    lifeTimeType = (BuffLifetimeType)_input.ReadUint();
                    break;
                case 5:
                    effect = _input.ReadString();
                    break;
                case 8:
                    damageModifier = _input.ReadFloat();
                    break;
                case 9:
                    scoreModifier = _input.ReadFloat();
                    break;
                case 11:
                    collisionScaleModifier = _input.ReadFloat();
                    break;
                case 12:
                    piercing = _input.ReadBool();
                    break;
                case 13:
                    shield = _input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Each skip test must match its field's initializer, because an omitted key leaves the
        /// reader with that initializer. For that reason lifeTimeType is tested against Race, not
        /// zero.
        /// </summary>
        public override void Write(raksha.ProtoOutput _output)
        {
            _output.Write(1, id);

            if (missionTag != MissionTagType.None)
            {
                _output.Write(2, (uint)missionTag);
            }

            if (screenWipe)
            {
                _output.Write(3, screenWipe);
            }

            if (lifeTimeType != BuffLifetimeType.Race)
            {
                _output.Write(4, (uint)lifeTimeType);
            }

            // An empty effect and a null one are both omitted, and both read back as the empty
            // string.
            if (!string.IsNullOrEmpty(effect))
            {
                _output.Write(5, effect);
            }

            if (damageModifier != default(float))
            {
                _output.Write(8, damageModifier);
            }

            if (scoreModifier != default(float))
            {
                _output.Write(9, scoreModifier);
            }

            if (collisionScaleModifier != default(float))
            {
                _output.Write(11, collisionScaleModifier);
            }

            // piercing and screenWipe are written only when true, since false is what a reader
            // starts with.
            if (piercing)
            {
                _output.Write(12, piercing);
            }

            if (shield != default(float))
            {
                _output.Write(13, shield);
            }
        }
	}
}
