/*
 * Holds a power identifier and its count under a record id.
 */
namespace Tanks
{
	public class UserPowerUp
	{
		public int id;
		public int power;
		public int num;
		
		public UserPowerUp (int id, int power, int num)
		{
			this.id = id;
			this.power = power;
			this.num = num;
		}
	}
}
