using System;

/// <summary>
/// The clans' tournaments, which start every TournamentPeriod hours from TournamentStart (server
/// time in ms), both from the server's settings.
/// </summary>
public class TournamentService : AbstractService
{
	private static TournamentService instance;

	public static TournamentService Instance
	{
		get
		{
			return instance ?? (instance = new TournamentService());
		}
	}

	protected TournamentService()
	{
	}

	/// <summary>
	/// The seconds until the next start: with a period of 168 hours, 167 hours after a start gives 3600.
	/// </summary>
	public int GetTimeUntilNextTournament()
	{
		double period = Settings.Get<JSONObject>(Def.TournamentPeriod).n * 3600000d;
		double since = Query.LocalTimeToServer(Query.GetTimeNow()) - Settings.Get<JSONObject>(Def.TournamentStart).n;
		double passed = (since % period + period) % period;
		return (int)((period - passed) / 1000d);
	}
}
