/*
 * Defines the requirement kinds as classes under the abstract Requirement base. Each subclass
 * stores its own fields under small numeric keys and skips unknown keys on read. OrListRequirement
 * nests an array of Requirement under key 1, so requirements can form a tree. The two days-since
 * variants add no fields and inherit the MinDays and MaxDays encoding from DaysSinceRequirement.
 * Write leaves fields out at their defaults, except StatCondition and the nested array, which are
 * always written.
 */
namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// Declares no fields and no ReadKey or Write override of its own. It serves as the shared
	/// element type for Requirement arrays such as OrListRequirement.Requirements.
	/// </summary>
	public abstract class Requirement : raksha.RakshaItem
    {
        public Requirement()
        {
        }

        public Requirement(raksha.RakshaRoot root)
            : base(root)
        {
        }
	}

	public class StatRequirement : Requirement
    {
        /// <summary>
        /// Decoded from key 1 as one nested object through ReadObject.
        /// </summary>
        public StatCondition StatCondition;

        public StatRequirement()
        {
        }

        public StatRequirement(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    StatCondition = (StatCondition)_input.ReadObject(typeof(StatCondition));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            // Written with no check, unlike most fields in this file, which are skipped at their
            // defaults.
            _output.Write(1, StatCondition);
        }
	}

	public class DateTimeRequirement : Requirement
    {
        /// <summary>
        /// Both bounds are stored as 64-bit values. A 0 for either bound writes no key and reads
        /// back as 0, so a stored 0 cannot be told apart from an absent bound.
        /// </summary>
        public long StartDateMsecs;
        public long EndDateMsecs;

        public DateTimeRequirement()
        {
        }

        public DateTimeRequirement(raksha.RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Key 1 fills the start and key 2 fills the end. Any other key goes to Skip.
        /// </summary>
        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    StartDateMsecs = _input.ReadLong();
                    break;
                case 2:
                    EndDateMsecs = _input.ReadLong();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            if (StartDateMsecs != default(long))
            {
                _output.Write(1, StartDateMsecs);
            }

            if (EndDateMsecs != default(long))
            {
                _output.Write(2, EndDateMsecs);
            }
        }
	}

	public class OrListRequirement : Requirement
    {
        /// <summary>
        /// Filled from key 1 through ReadObjects(typeof(Requirement)). It stays an empty array when
        /// key 1 is absent.
        /// </summary>
        public Requirement[] Requirements = new Requirement[0];

        public OrListRequirement()
        {
        }

        public OrListRequirement(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    Requirements = (Requirement[])_input.ReadObjects(typeof(Requirement));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            // The array is always written, including when it is empty.
            _output.Write(1, Requirements);
        }
	}

	public class RegionRequirement : Requirement
    {
        /// <summary>
        /// RegionType.Other is the value that Write leaves out of key 1.
        /// </summary>
        public RegionType Region;

        public RegionRequirement()
        {
        }

        public RegionRequirement(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    Region = (RegionType)_input.ReadUint();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            if (Region != RegionType.Other)
            {
                _output.Write(1, (uint)Region);
            }
        }
	}

	public class LanguageRequirement : Requirement
    {
        /// <summary>
        /// LanguageType.English is the value that Write leaves out of key 1.
        /// </summary>
        public LanguageType Language;

        public LanguageRequirement()
        {
        }

        public LanguageRequirement(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    Language = (LanguageType)_input.ReadUint();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            if (Language != LanguageType.English)
            {
                _output.Write(1, (uint)Language);
            }
        }
	}

	public class DaysSinceRequirement : Requirement
    {
        /// <summary>
        /// Both bounds are floats, so fractional days such as 0.5 are kept. A 0 for either bound is
        /// left unwritten and reads back as 0.
        /// </summary>
        public float MinDays;
        public float MaxDays;

        public DaysSinceRequirement()
        {
        }

        public DaysSinceRequirement(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    MinDays = _input.ReadFloat();
                    break;
                case 2:
                    MaxDays = _input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            if (MinDays != default(float))
            {
                _output.Write(1, MinDays);
            }

            if (MaxDays != default(float))
            {
                _output.Write(2, MaxDays);
            }
        }
	}

	/// <summary>
	/// Adds nothing to DaysSinceRequirement. It reads and writes the same keys 1 and 2 and differs
	/// only by its type.
	/// </summary>
	public class DaysSincePurchaseRequirement : DaysSinceRequirement
    {
        public DaysSincePurchaseRequirement()
        {
        }

        public DaysSincePurchaseRequirement(raksha.RakshaRoot root)
            : base(root)
        {
        }
	}

	/// <summary>
	/// Has the same layout as DaysSincePurchaseRequirement: keys 1 and 2 come from
	/// DaysSinceRequirement, and only the class differs.
	/// </summary>
	public class DaysSinceLoginRequirement : DaysSinceRequirement
    {
        public DaysSinceLoginRequirement()
        {
        }

        public DaysSinceLoginRequirement(raksha.RakshaRoot root)
            : base(root)
        {
        }
	}

	public class PurchaseLimitRequirement : Requirement
    {
        /// <summary>
        /// A MaxPurchases of 0 is left out on write, and ItemType is left out when it is
        /// ShopItemId.
        /// </summary>
        public int MaxPurchases;
        public PurchaseRecordType ItemType;

        public PurchaseLimitRequirement()
        {
        }

        public PurchaseLimitRequirement(raksha.RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Key 1 reads the limit as an int, and key 2 reads a uint that is cast to
        /// PurchaseRecordType.
        /// </summary>
        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    MaxPurchases = _input.ReadInt();
                    break;
                case 2:
                    ItemType = (PurchaseRecordType)_input.ReadUint();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            if (MaxPurchases != default(int))
            {
                _output.Write(1, MaxPurchases);
            }

            if (ItemType != PurchaseRecordType.ShopItemId)
            {
                _output.Write(2, (uint)ItemType);
            }
        }
	}
}
