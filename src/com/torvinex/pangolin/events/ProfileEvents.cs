/*
 * Payload types for profile and game events; most carry no data, and the type alone tells
 * listeners what happened.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.events
{
    public class GameReadyEvent { }

    public class GameStartedEvent { }

    /// <summary>
    /// GameStartingEvent and ResourceAddedEvent are structs, so each copy passed around holds its
    /// own field values.
    /// </summary>
    public struct GameStartingEvent { }

    public class GameEndedEvent
    {
        public GameSessionModel gameSessionModel;
    }

    public class UserProfileReceived { }

    public class TutorialPhaseEvent
    {
        public OnboardingFlowTemplate OnboardingFlowTemplate;
        public TutorialPhaseTemplate TutorialPhaseTemplate;
        public bool Save;
    }

    public class MissionRefreshFinished { }

    public class MissionResolved
    {
        public PlayerMissions.MissionEntry mission;
    }

    public struct ResourceAddedEvent
    {
        public ResourceType type;
        public int delta;
    }

    public class RaceBoostSelected
    {
        public RaceBoostTemplate template;
        public bool isSelected;
    }
}
