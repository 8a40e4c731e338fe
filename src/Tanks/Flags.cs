namespace Tanks
{
	/// <summary>
	/// Bits of User.flags.
	/// </summary>
	public enum Flags
	{
		BeginnerPack = 1,
		ChangeName = 2,
		QuestDropped = 4
	}
}
