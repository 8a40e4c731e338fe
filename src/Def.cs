/// <summary>
/// The keys of the server's settings (Settings.Get).
/// </summary>
public enum Def
{
	/// <summary>
	/// Members are passed to Settings.Get as keys, as RatingInfoPopup does for the attempts,
	/// cooldown and free scan values.
	/// </summary>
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
	QuestChoosePrice,
	QuestDropPrice,
	QuestNowPrice,
	QueueGold,
	TankRenameCost,
	TournamentStart,
	TournamentPeriod,
	MoneyPerGold,
	DetailsPerGold,
	UpgradeDropPrice,
	ChangeNamePrice,
	CrewEvolvePrice,
	EvolveMoneyPerGold,
	EvolveGoldPerTier
}
