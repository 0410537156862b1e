using UnityEngine;

// Position is lateral (0 = road centre), Distance is up the screen; both in world units.
public class Runner
{
    public const float LaneWidth = 187f;

    public float Position;
    public float Distance;
    public float LateralSpeed;
    public Vector2 Normalised;

    public int Lane { get { return Mathf.RoundToInt(Position / LaneWidth); } }
    public Vector3 Location { get { return new Vector3(Position, Distance, 0); } }
}
