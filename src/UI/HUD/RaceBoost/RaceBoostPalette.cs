/*
 * Builds the race-boost strip: on Start it takes the enabled boost templates sorted by their order
 * field and spawns one card per template in the container, each with a larger show delay than the
 * one before. As a game-session observer it also registers a check with the reward handler that
 * reports notifications as suppressed while the session state is at or before LogParticipants, and
 * it removes that check on destroy.
 */
using System.Linq;
using Services;
using UnityEngine;
using com.torvinex.sharedlang;
using System.Collections.Generic;
using com.torvinex.pangolin.config;

namespace UI.HUD.RaceBoost
{
    public class RaceBoostPalette : MonoBehaviour, IGameSessionObserver
    {
        [SerializeField] 
        private RaceBoostDisplay boostPrefab;

        [SerializeField]
        private RectTransform boostsContainer;

        [SerializeField] 
        private float initialDelay = 0.5f;
        [SerializeField]
        private float delayInterval = 0.12f;

        private PlayerProfile player;

        private RaceBoostTemplate[] raceBoostTemplates;

        private System.Func<bool> areNotificationsSuppressed;

        private GameSessionModel gameSession;
        
        private void Awake()
        {
            if (!boostsContainer)
            {
                // Falls back to this object's own transform, which must then be a RectTransform
                // for the cast to succeed.
                boostsContainer = (RectTransform)transform;
            }
        }

        private void Start()
        {
            Setup(App.Instance.Profile,
                GameConfigHandler.Instance.Data.RaceBoostTemplates.Where(r => r.enabled).OrderBy(r => r.order)
                    .ToArray());
        }

        void IGameSessionObserver.SetGameSession(GameSessionModel gameSession)
        {
            this.gameSession = gameSession;
            // The delegate is created once and reused, so the Contains check here and the removal
            // in OnDestroy refer to the same instance.
            areNotificationsSuppressed ??= AreNotificationsSuppressed;
            
            if (!App.Instance.RewardHandler.NotificationSuppressants.Contains(areNotificationsSuppressed))
            {
                App.Instance.RewardHandler.NotificationSuppressants.Add(areNotificationsSuppressed);
            }
        }

        private void OnDestroy()
        {
            if (areNotificationsSuppressed != null)
            {
                App.Instance.RewardHandler.NotificationSuppressants.Remove(areNotificationsSuppressed);
            }
        }

        private bool AreNotificationsSuppressed()
        {
            // Returns false while no session is set, so nothing is suppressed before one arrives.
            return gameSession != null && gameSession.State <= GameSessionModel.GameState.LogParticipants;
        }

        public void Setup(PlayerProfile player, RaceBoostTemplate[] raceBoostTemplates)
        {
            this.player = player;
            this.raceBoostTemplates = raceBoostTemplates;

            Refresh();
        }

        private void Refresh()
        {
            // Existing cards are destroyed first, so each call rebuilds the strip from the current
            // templates.
            GameObjectUtils.DestroyChildren(boostsContainer);

            var d = initialDelay;
            
            foreach (var template in raceBoostTemplates)
            {
                var item = Instantiate(boostPrefab, boostsContainer);
                item.Setup(player, template, d);
                // The first card gets initialDelay and the rest follow at steps of delayInterval, for
                // example 0.5, 0.62, 0.74 with the default values.
                d += delayInterval;

                PangolinAnalytics.TrackAppView("boost_upsell_"+template.id);
            }
        }
    }
}
