/*
 * A MonoBehaviour runs one race through two coroutines that must run in this order. CreateGame
 * builds the session, its views and the HUD. RunGame then ticks the session once per frame until
 * GameOver, shows the results and tears everything down. RunGame depends on the Session and views
 * that CreateGame sets.
 */
using System.Collections;
using UnityEngine;
using Services;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.events;

// Builds a race from config, runs it frame by frame until the player's vehicle dies, shows the
// results, then raises GameEndedEvent.
public class GameRunner : MonoBehaviour
{
    public const string HudPrefab = "Race/HUD";
    public const string ResultsPrefab = "Race/Results";

    private ViewManager views;
    private GameObject hud;

    public GameSessionModel Session { get; private set; }

    public IEnumerator CreateGame(PlayerProfile profile, IPangolinCoroutineRunner runner, PlayerBuffTemplate[] buffs, App.RaceSettingOverrides overrides)
    {
        Session = new GameSessionModel(profile, GameConfigHandler.Instance.Data, new PlayerInputController(), buffs, overrides != null ? overrides.ZoneTemplate : null);
        // Waits one frame between building the session model and creating its views.
        yield return null;

        views = ViewManager.Create(Session);
        hud = Instantiate(Resources.Load<GameObject>(HudPrefab));
        // Passing true includes inactive children, so every observer in the HUD gets the session,
        // hidden or not.
        foreach (MonoBehaviour part in hud.GetComponentsInChildren<MonoBehaviour>(true))
        {
            if (part is IGameSessionObserver)
            {
                ((IGameSessionObserver)part).SetGameSession(Session);
            }
        }

        GlobalLeaderboardModel leaderboard = App.Instance.GlobalLeaderboard;
        // With no global leaderboard an empty list is logged, so the session still passes through
        // LogParticipants, with no rivals to beat.
        Session.LogParticipants(leaderboard != null ? leaderboard.Entries : new System.Collections.Generic.List<GlobalLeaderboardModel.Entry>());
        profile.Stats.Add(StatType.RacesPlayed, 1);
        profile.EventBus.Fire(new GameReadyEvent());
    }

    public IEnumerator RunGame()
    {
        Session.Player.EventBus.Fire(new GameStartedEvent());
        Session.Start();
        while (Session.State != GameSessionModel.GameState.GameOver)
        {
            // The loop ends only when EndRace sets GameOver. Session.Tick does nothing in the
            // states before Playing.
            Session.Tick(Time.deltaTime);
            yield return null;
        }

        Destroy(hud);
        ExperienceResults results = Instantiate(Resources.Load<ExperienceResults>(ResultsPrefab));
        bool complete = false;
        // The listener is added before Init and Activate, so a completion raised during those
        // calls is still seen.
        results.OnResultsComplete.AddListener(() => complete = true);
        results.Init(Session);
        results.Activate();
        while (!complete)
        {
            yield return null;
        }

        Destroy(results.gameObject);
        Destroy(views.gameObject);
        // Fired last, after the results and views are destroyed, and carries the finished session.
        Session.Player.EventBus.Fire(new GameEndedEvent { gameSessionModel = Session });
    }
}
