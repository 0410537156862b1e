using System.Collections.Generic;
using GameServerStub;

// Which alliance each known player (by server id) belongs to, as the server has it.
public static class PlayerAlliance
{
    public static readonly Dictionary<string, string> Registry = new Dictionary<string, string>();

    public static void SetupAllianceRegistry()
    {
        Registry.Clear();
        foreach (Account account in GameServer.Accounts())
        {
            if (!string.IsNullOrEmpty(account.Alliance))
            {
                Registry[account.ServerClide] = account.Alliance;
            }
        }
    }
}
