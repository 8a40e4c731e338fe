/*
 * Upgrade record with id, type and tier; the constructor leaves the three per-level float arrays
 * null.
 */
namespace Tanks
{
	public class Upgrade
	{
		public int id;
		public int type;
		public int tier;
		public float[] increments;
		public float[] prices;
		public float[] maxLvl;

		public Upgrade (int id, int type, int tier)
		{
			this.id = id;
			this.type = type;
			this.tier = tier;
		}
	}
}
