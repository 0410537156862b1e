/*
 * Describes a mission: an id and a display name, three enum settings, a numeric Target and an
 * array of Resource rewards. ReadKey maps keys 1 to 7 onto these fields and reads the enums as
 * unsigned numbers that it casts to their types. Write sends the fields back in key order and
 * leaves out values equal to its chosen defaults.
 */
namespace com.torvinex.pangolin.config
{
	public class MissionTemplate : raksha.RakshaItem
    {
        public string id = string.Empty;
        public string Name = string.Empty;
        public MissionCategoryType Category;
        public StatType Stat;
        public MissionTagType Tag;
        public int Target;
        public Resource[] Rewards = new Resource[0];

        public MissionTemplate()
        {
        }

        public MissionTemplate(raksha.RakshaRoot root)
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
                    Name = _input.ReadString();
                    break;
                case 3:
                    // Enum values travel as uint. A number with no matching member is still cast
                    // and kept as it is.
                    Category = (MissionCategoryType)_input.ReadUint();
                    break;
                case 4:
                    Stat = (StatType)_input.ReadUint();
                    break;
                case 5:
                    Tag = (MissionTagType)_input.ReadUint();
                    break;
                case 6:
                    Target = _input.ReadInt();
                    break;
                case 7:
                    Rewards = (Resource[])_input.ReadObjects(typeof(Resource));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            // id and Rewards are always written. The other fields are omitted at their defaults:
            // for example, a Target of 0 writes no key 6 and reads back as the field's initial 0.
            _output.Write(1, id);

            if (!string.IsNullOrEmpty(Name))
            {
                _output.Write(2, Name);
            }

            // Daily is the value this field leaves unwritten. A reader that finds no key 3 keeps
            // whatever value the field starts with.
            if (Category != MissionCategoryType.Daily)
            {
                _output.Write(3, (uint)Category);
            }

            if (Stat != StatType.None)
            {
                _output.Write(4, (uint)Stat);
            }

            if (Tag != MissionTagType.None)
            {
                _output.Write(5, (uint)Tag);
            }

            if (Target != default(int))
            {
                _output.Write(6, Target);
            }

            _output.Write(7, Rewards);
        }
	}
}
