/// <summary>
/// A player's result of a multiplayer battle.
/// </summary>
public class UserBattleResult
{
}
