namespace Tanks
{
	/// <summary>
	/// A crew's wound from a battle; it heals at timeEnd (server time in ms).
	/// </summary>
	public class BattleWound
	{
		public double timeEnd;
	}
}
