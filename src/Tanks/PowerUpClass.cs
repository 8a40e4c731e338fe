namespace Tanks
{
	/// <summary>
	/// The classes (tiers) of power-ups.
	/// </summary>
	public class PowerUpClass
	{
		/// <summary>
		/// The class as its tier is shown: "II" for class 2.
		/// </summary>
		public static string getTierIcon(int clas)
		{
			return Heap.romanTierSymbols[clas];
		}
	}
}
