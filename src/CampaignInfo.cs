/// <summary>
/// Static campaign catalogue: mission ids for the lock keys and the maps of online battles.
/// </summary>
public class CampaignInfo
{
    /// <summary>
    /// Online maps of each nation. Index 0 and 1 also pick the enemy nation (PanzerRoomPropBuilder),
    /// so each pair of nations meets on the same map whoever creates the room.
    /// </summary>
    public static string[] GerNetBattleMap = new string[] { "Ardennes", "Europe" };     // vs Ali, vs Sov
    public static string[] AliNetBattleMap = new string[] { "Ardennes", "Expansion" };  // vs Ger, vs Sov
    public static string[] SovNetBattleMap = new string[] { "Europe", "Expansion" };    // vs Ger, vs Ali

    /// <summary>
    /// (nation + 1) * 1000 + index + 1, the ids Profile locks when a profile starts: Germany's first
    /// campaign is 1001.
    /// </summary>
    public static int GetCampaignId(NationID nation, int index)
    {
        return ((int)nation + 1) * 1000 + index + 1;
    }
}
