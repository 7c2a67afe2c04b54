using System.Collections.Generic;

/// <summary>
/// Static battle rules: which unit type may attack which, and which players are at war.
/// </summary>
public class GameData
{
    // Attacker type -> OR of the target types it may attack (Unit.TypeID values are bits).
    static Dictionary<Unit.TypeID, int> AttackTable = new Dictionary<Unit.TypeID, int>();

    /// <summary>
    /// Players at war, one entry per pair as the OR of both players (players 1 and 2 give 3); a
    /// single player's own value means that player's units fight each other.
    /// </summary>
    public static List<PlayerIDType> EnableBattlePlayerList = new List<PlayerIDType>();

    public static void EnableAttack(Unit.TypeID attacker, Unit.TypeID target, bool enable)
    {
        int mask;
        AttackTable.TryGetValue(attacker, out mask);
        AttackTable[attacker] = enable ? mask | (int)target : mask & ~(int)target;
    }

    public static bool isAttackEnable(Unit.TypeID attacker, Unit.TypeID target)
    {
        int mask;
        return AttackTable.TryGetValue(attacker, out mask) && (mask & (int)target) != 0;
    }

    public static void EnableBattle(PlayerIDType a, PlayerIDType b, bool enable)
    {
        while (EnableBattlePlayerList.Remove(a | b)) { }
        if (enable)
        {
            EnableBattlePlayerList.Add(a | b);
        }
    }

    public static bool isBattleEnable(PlayerIDType a, PlayerIDType b)
    {
        return EnableBattlePlayerList.Contains(a | b);
    }
}
