public class BossOverlay : OverlayWidget
{
    public override void Init(GameSessionModel gameSession)
    {
        base.Init(gameSession);

        GameSession.OnBossSpawned.AddListener(OnBossSpawned);
    }

    protected void OnDestroy()
    {
        GameSession.OnBossSpawned.RemoveListener(OnBossSpawned);
    }

    /// <summary>
    /// Fires on every boss spawn except the league promotion boss.
    /// </summary>
    private void OnBossSpawned(VehicleModel boss)
    {
        if (GameSession.IsLeaguePromotionBoss)
        {
            // If promotion boss, we don't want to show the boss overlay.
            return;
        }

        ShowOverlay();
    }
}
