/*
 * Holds app-wide settings: onboarding flows, a loading screen config, lists of sprite, texture and
 * dialog names to pre-cache, mission and key counts with their timers, starting resources and a
 * video event cooldown. ReadKey fills these by keys 1 to 12 and skips other keys. Write sends
 * every array and the loading screen config, and each int only when it differs from its
 * initializer.
 */
namespace com.torvinex.pangolin.config
{
	public class GlobalConfig : raksha.RakshaItem
    {
        public OnboardingFlowTemplate[] onboardingFlows = new OnboardingFlowTemplate[0];
        /// <summary>
        /// Three ints start at nonzero values (16, 3 and 5), and Write compares each against that
        /// same value, so an omitted key reads back as written. With this initializer at 20 but the
        /// test left at 16, a written 16 would come back as 20.
        /// </summary>
        public int RecoveryCodeFieldMaxCharacters = 16;
        /// <summary>
        /// No initializer, so it is null when key 3 is absent.
        /// </summary>
        public LoadingScreenConfig LoadingScreenConfig;
        public string[] PreCacheSprites = new string[0];
        public string[] PreCacheTextures = new string[0];
        public string[] PreCacheDialogs = new string[0];
        public int ActiveMissionCount = 3;
        /// <summary>
        /// This field, KeyRefreshSeconds and VideoEventCooldownSeconds start at 0 and are written
        /// only when nonzero; negative values are stored and written unchanged.
        /// </summary>
        public int MissionRechargeSeconds;
        public int MaxKeys = 5;
        public int KeyRefreshSeconds;
        public Resource[] StartingResources = new Resource[0];
        public int VideoEventCooldownSeconds;

        public GlobalConfig()
        {
        }

        public GlobalConfig(raksha.RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    onboardingFlows = (OnboardingFlowTemplate[])_input.ReadObjects(typeof(OnboardingFlowTemplate));
                    break;
                case 2:
                    RecoveryCodeFieldMaxCharacters = _input.ReadInt();
                    break;
                case 3:
                    LoadingScreenConfig = (LoadingScreenConfig)_input.ReadObject(typeof(LoadingScreenConfig));
                    break;
                case 4:
                    // ReadStrings replaces the empty initial array, so when the key is absent the
                    // list stays empty, not null.
                    PreCacheSprites = _input.ReadStrings();
                    break;
                case 5:
                    PreCacheTextures = _input.ReadStrings();
                    break;
                case 6:
                    PreCacheDialogs = _input.ReadStrings();
                    break;
                case 7:
                    ActiveMissionCount = _input.ReadInt();
                    break;
                case 8:
                    MissionRechargeSeconds = _input.ReadInt();
                    break;
                case 9:
                    MaxKeys = _input.ReadInt();
                    break;
                case 10:
                    KeyRefreshSeconds = _input.ReadInt();
                    break;
                case 11:
                    StartingResources = (Resource[])_input.ReadObjects(typeof(Resource));
                    break;
                case 12:
                    VideoEventCooldownSeconds = _input.ReadInt();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(raksha.ProtoOutput _output)
        {
            // Arrays and LoadingScreenConfig are written with no default test, unlike the ints.
            _output.Write(1, onboardingFlows);

            if (RecoveryCodeFieldMaxCharacters != 16)
            {
                _output.Write(2, RecoveryCodeFieldMaxCharacters);
            }

            _output.Write(3, LoadingScreenConfig);
            _output.Write(4, PreCacheSprites);
            _output.Write(5, PreCacheTextures);
            _output.Write(6, PreCacheDialogs);

            if (ActiveMissionCount != 3)
            {
                _output.Write(7, ActiveMissionCount);
            }

            if (MissionRechargeSeconds != default(int))
            {
                _output.Write(8, MissionRechargeSeconds);
            }

            if (MaxKeys != 5)
            {
                _output.Write(9, MaxKeys);
            }

            if (KeyRefreshSeconds != default(int))
            {
                _output.Write(10, KeyRefreshSeconds);
            }

            _output.Write(11, StartingResources);

            if (VideoEventCooldownSeconds != default(int))
            {
                _output.Write(12, VideoEventCooldownSeconds);
            }
        }
	}
}
