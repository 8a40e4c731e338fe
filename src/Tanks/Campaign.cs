namespace Tanks
{
	/// <summary>
	/// A campaign episode being played: the zone it belongs to.
	/// </summary>
	public class Campaign
	{
		public int zone;
		public string episodeName;
	}
}
