/*
 * One stat test as a keyed record: ReadKey fills scope, stat, amount and comparison kind from keys
 * 1 to 4, and Write emits a key only when its value differs from the named default.
 */
namespace com.torvinex.pangolin.config
{
	public class StatCondition : raksha.RakshaItem
    {
        /// <summary>
        /// None of these fields has an initializer, so each enum starts at its zero value and
        /// Amount starts at 0.
        /// </summary>
        public StatScopeType Scope;
        public StatType Stat;
        public long Amount;
        public EqualityType Test;

        public StatCondition()
        {
        }

        public StatCondition(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    // Enums travel as unsigned integers and are cast back without a range check,
                    // so an unknown number yields an undefined enum value.
                    Scope = (StatScopeType)_input.ReadUint();
                    break;
                case 2:
                    Stat = (StatType)_input.ReadUint();
                    break;
                case 3:
                    Amount = _input.ReadLong();
                    break;
                case 4:
                    Test = (EqualityType)_input.ReadUint();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            if (Scope != StatScopeType.Lifetime)
            {
                _output.Write(1, (uint)Scope);
            }

            if (Stat != StatType.None)
            {
                _output.Write(2, (uint)Stat);
            }

            if (Amount != default(long))
            {
                _output.Write(3, Amount);
            }

            if (Test != EqualityType.Equal)
            {
                _output.Write(4, (uint)Test);
            }
        }
	}
}
