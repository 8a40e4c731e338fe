/*
 * Plain record of a PvP attack: which user attacked, in which zone and at what time.
 */
using System;

public class PvPAttackInfo
{
	public int userId;
	public int zoneId;
	public DateTime timeStamp;

	public PvPAttackInfo(int userId, int zoneId, DateTime timeStamp)
	{
		this.userId = userId;
		this.zoneId = zoneId;
		this.timeStamp = timeStamp;
	}

	public PvPAttackInfo()
	{
	}
}
