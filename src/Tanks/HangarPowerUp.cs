/*
 * Record that pairs a power-up with a count under an id.
 */
namespace Tanks
{
	public class HangarPowerUp
	{
		public int id;
		public PowerUp power;
		public int num;
	}
}
