/// <summary>
/// Carries a rating and an attacked flag as public fields with no logic.
/// </summary>
public class UserBattleStateRequestResult
{
	public int rating;

	public bool attacked;
}
