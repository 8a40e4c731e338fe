/*
 * Shows a reward's count and picks its icon atlas and sprite by bonus type: crew and power-ups
 * look up their sprite by id, money and gold build the sprite name from the type, and parts use
 * one fixed sprite.
 */
using Tanks;
using UnityEngine;

public class RewardBattleItem : MonoBehaviour
{
	public UILabel valueLabel;

	public UISprite iconSprite;

	public UIAtlas moneyAndGoldAtlas;

	public UIAtlas powerUpAtlas;

	public UIAtlas crewAtlas;

	public UIAtlas productionAtlas;

	public void SetData(BonusType bonusType, int id, int value)
	{
		valueLabel.text = value.ToString();
		switch (bonusType)
		{
		case BonusType.Crew:
		{
			iconSprite.atlas = crewAtlas;
			UserCrew userCrew = Query.instance.GetUserCrew(id);
			// A crew id with no match leaves the sprite name empty. The power-up branch below does
			// the same.
			iconSprite.spriteName = ((userCrew == null) ? string.Empty : userCrew.name);
			break;
		}
		case BonusType.Money:
		case BonusType.Gold:
			iconSprite.atlas = moneyAndGoldAtlas;
			// The sprite name comes from the lowercased type, so Money gives "reward_money_01".
			iconSprite.spriteName = string.Format("reward_{0}_01", bonusType.ToString().ToLower());
			break;
		case BonusType.Parts:
			iconSprite.atlas = productionAtlas;
			iconSprite.spriteName = "reward_production_01";
			break;
		// Every type not listed above is drawn from the power-up atlas.
		default:
		{
			iconSprite.atlas = powerUpAtlas;
			PowerUp powerUp = Query.instance.GetPowerUp(id);
			iconSprite.spriteName = ((powerUp == null) ? string.Empty : powerUp.category);
			break;
		}
		}
	}
}
