/*
 * Describes a shop device with a fixed seven-slot grade array. It checks a tank's type and size
 * against its types mask through Query.HasTypeSize.
 */
using System;

namespace Tanks
{
	public class DeviceShop
	{
		public int id;
		public string name;
		public string icon;
		public int types;
		public TankSize size;
		public int slot;
		public DeviceGrade[] grades;
		
		public DeviceShop(int id, string name, string icon, int types, int slot, TankSize size)
		{
			// Maps ids 1 to 7 to 0, ids 8 to 14 to 1, and so on.
			this.id    = (int)Math.Floor((id - 1) / 7d);
			this.name  = name;
			this.icon  = icon;
			this.types = types;
			this.size  = size;
			this.slot  = slot;
			this.grades = new DeviceGrade[7];
		}
		
		public bool IsValidType(TankType tankType, TankSize size)
		{
			return Query.HasTypeSize(tankType, size, this.types);
		}
	}
}
