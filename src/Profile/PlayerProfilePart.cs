/// <summary>
/// Base of profile sections, holding a link to their owning profile.
/// </summary>
public abstract class PlayerProfilePart
{
    internal PlayerProfile Profile;
}
