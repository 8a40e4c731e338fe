/// <summary>
/// A tank's upgradable stats, the index of HangarUnit.upgradesSet and Upgrade.increments.
/// </summary>
public enum UpgradeType
{
	speed = 0,
	range = 1,
	visibilityRadius = 2,
	minAccuracy = 3,
	maxAccuracy = 4
}
