namespace Tanks
{
	/// <summary>
	/// One level of a building type in the catalogue. buildingTime is in minutes, productionInSeconds
	/// the resources made per second.
	/// </summary>
	public class Building
	{
		public int id;
		public BuildingType typeEnum;
		public int bLevel;
		public double buildingPrice;
		public double buildingTime;
		public int HQLevelReq;
		public double productionInSeconds;
		public float storageSize;

		public int GetProductionRatePerHour()
		{
			return (int)(productionInSeconds * 3600d);
		}
	}
}
