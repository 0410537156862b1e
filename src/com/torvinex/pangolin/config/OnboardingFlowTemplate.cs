/*
 * Defines an onboarding flow by id, a list of tutorial phase ids and a set of StatCondition
 * entries. The phase ids are serialized, and the tutorialPhases property resolves them to
 * TutorialPhaseTemplate objects through GetDb<GameConfig>().GetTutorialPhasesList, caching the
 * resulting array.
 */
using JsonFx.Json;


namespace com.torvinex.pangolin.config
{
	public class OnboardingFlowTemplate : raksha.RakshaItem
    {
        public string id = string.Empty;
        public string[] tutorialPhases_id = new string[0];

        private TutorialPhaseTemplate[] _tutorialPhases;

        /// <summary>
        /// The cache is built only while it is null, so if tutorialPhases_id is assigned directly,
        /// or read from key 2, after a read, the old array stays in place. Assign through this
        /// setter instead: it rebuilds the ids with _GetListIds from each item's id and stores the
        /// array.
        /// </summary>
        [JsonIgnore]
        public TutorialPhaseTemplate[] tutorialPhases
        {
            get
            {
                if (_tutorialPhases == null)
                {
                    _tutorialPhases = GetDb<GameConfig>().GetTutorialPhasesList(tutorialPhases_id);
                }

                return _tutorialPhases;
            }

            set
            {
                tutorialPhases_id = _GetListIds(value,
                    o => o.id);
                _tutorialPhases = value;
            }
        }
        public StatCondition[] conditions = new StatCondition[0];

        public OnboardingFlowTemplate()
        {
        }

        public OnboardingFlowTemplate(raksha.RakshaRoot root)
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
                    tutorialPhases_id = _input.ReadStrings();
                    break;
                case 3:
                    conditions = (StatCondition[])_input.ReadObjects(typeof(StatCondition));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// The id and the phase id array are written without checks; conditions is written only
        /// when non-null.
        /// </summary>
        public override void Write(raksha.ProtoOutput _output)
        {
            _output.Write(1, id);
            _output.Write(2, tutorialPhases_id);

            if (conditions != null)
            {
                _output.Write(3, conditions);
            }
        }
	}
}
