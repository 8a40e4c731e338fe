/// <summary>
/// The keys of the server's settings (Settings.Get).
/// </summary>
public enum Def
{
	BattleAttemptsCost,
	BattleCooldown,
	BattleCooldownCost,
	BattleMaxAttempts,
	BattleScanAttemptsCost,
	BattleScanMaxFreeAttempts,
	ClanBuyPlaceDynamicPrice,
	ClanBuyPlaceStaticPrice,
	ClanConvertGoldToTreasury,
	ClanConvertMoneyToTreasury,
	CrewCostPowerGrowthDaily,
	PVPDailyCount,
	QueueGold,
	TankRenameCost,
	TournamentStart,
	TournamentPeriod,
	ChangeNamePrice,
	CrewLimit,
	CrewEvolvePrice,
	EvolveMoneyPerGold,
	EvolveGoldPerTier
}
