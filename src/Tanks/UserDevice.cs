/*
 * Records a user's device fitted to a tank. Its grade is derived from the device grade id relative
 * to the shop entry, and SetGrade recomputes it.
 */
namespace Tanks
{
	public class UserDevice
	{
		public int id;
		public int deviceGradeId;
		public int grade;
		public int tank;

		public DeviceShop deviceShop = null;
		
		public UserDevice (int id, int tank, int deviceGradeId, DeviceShop deviceShop = null)
		{
			this.id = id;
			this.deviceGradeId = deviceGradeId;
			this.tank = tank;
			this.deviceShop = deviceShop;
			SetGrade ();
		}
		
		public void SetGrade ()
		{
			if (deviceShop != null) {
				// For example, deviceGradeId 16 with shop id 2 gives grade 16 - 14 = 2; without a
				// shop the grade stays 0.
				grade = deviceGradeId - deviceShop.id * 7;
			}
		}
	}
}
