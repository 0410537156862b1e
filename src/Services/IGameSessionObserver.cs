/*
 * Lets a type be handed the current game session model.
 */
namespace Services
{
    public interface IGameSessionObserver
    {
        void SetGameSession(GameSessionModel gameSession);
    }
}
