/*
 * Holds the game session set through Init or the session-observer interface. ShowOverlay activates
 * the overlay and starts the timer, and Update deactivates it once the timer has finished.
 */
using Services;
using UnityEngine;

// A HUD overlay that ShowOverlay shows for Duration seconds.
public class OverlayWidget : MonoBehaviour, IGameSessionObserver
{
    [SerializeField]
    protected GameObject Overlay;
    private const float Duration = 2f;

    private readonly Timer timer = new Timer();

    protected GameSessionModel GameSession { get; private set; }

    public virtual void Init(GameSessionModel gameSession)
    {
        GameSession = gameSession;
    }

    void IGameSessionObserver.SetGameSession(GameSessionModel gameSession)
    {
        Init(gameSession);
    }

    public void ShowOverlay()
    {
        Overlay.SetActive(true);
        timer.Start(Duration);
    }

    protected void Update()
    {
        // Checking activeSelf leaves an overlay that is already hidden alone.
        if (Overlay.activeSelf && timer.Finished)
        {
            Overlay.SetActive(false);
        }
    }
}
