using com.torvinex.pangolin.config;

// Runner.Distance is the chunk's near edge; it is passed once that edge reaches 0.
public class RoadChunkModel
{
    public readonly Runner Runner = new Runner();

    public GameSessionModel GameSession;
    public ZoneTemplate Zone;
    public RoadChunkTemplate Template;
    public bool IsTransition;
    public bool Passed;

    public float Length
    {
        get { return IsTransition ? Zone.transitionChunk.length : Template.length; }
    }
}
