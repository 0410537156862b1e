// A section of the profile; Profile is set by PlayerProfile.Attach after creation and load.
public abstract class PlayerProfilePart
{
    internal PlayerProfile Profile;
}
