using System.Collections.Generic;

/// <summary>
/// A player on the arena ladder: their place, the best place they held before their latest best,
/// their defending tanks and their profile.
/// </summary>
public class UserBattle
{
	public int place;
	public int prevBestPlace;
	public List<Tanks.UserUnit> squadUnits;
	public UserProfile userProfile;
}
