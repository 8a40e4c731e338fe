/*
 * One daily mission card in a scrolling item table. SetData fills the labels, the map texture from
 * DLCManager and the reward icons, and greys out completed missions. Update calls the inherited
 * Move and fades the card to match its horizontal scale. Clicking calls the battle callback passed
 * to SetData.
 */
using System;
using System.Collections.Generic;
using Tanks;
using UnityEngine;

public class SingleBattleItem : UIItemTableItem
{
	private Action onBattle;

	public UITexture spriteImage;

	public UILabel labelName;

	public UILabel labelDifficult;

	public UILabel labelGoal;

	public UILabel power;

	public UIWidget widgetCompleted;

	public UIButton battleButton;

	public UISprite battleFrame;

	public UIGrid rewardContainer;

	private GameObject rewardRenderer;

	public void Awake()
	{
		rewardRenderer = Resources.Load("GUI/daily/RewardBattleItem") as GameObject;
	}

	public void Update()
	{
		Move();
		// The target alpha equals localScale.x, so a card at scale 0.5 fades toward half opacity
		// over 0.1 seconds.
		TweenAlpha.Begin(base.gameObject, 0.1f, mTrans.localScale.x);
	}

	public void SetData(DailyMission dailyMission, Action onBattle)
	{
		labelName.text = Localization.Get("dailyMission." + dailyMission.name);
		labelDifficult.text = Localization.Get("dailyMission." + dailyMission.difficulty.ToString().ToUpper());
		labelGoal.text = Localization.Get("dailyMission." + dailyMission.goal);
		power.text = dailyMission.unitPower.ToString();
		widgetCompleted.gameObject.SetActive(dailyMission.complete);
		battleButton.isEnabled = !dailyMission.complete;
		if (dailyMission.complete)
		{
			// A completed mission's frame turns grey (150/255 per channel), and its battle button
			// is disabled above.
			battleFrame.color = new Color(150f / 255f, 150f / 255f, 150f / 255f);
		}
		spriteImage.mainTexture = DLCManager.GetData<Texture>("map_dailyMission." + dailyMission.name);
		this.onBattle = onBattle;
		FillRewards(dailyMission);
	}

	private void FillRewards(DailyMission dailyMission)
	{
		// Children are copied to a list before removal because detaching each one changes
		// childCount and the child indices.
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < rewardContainer.transform.childCount; i++)
		{
			children.Add(rewardContainer.transform.GetChild(i));
		}
		foreach (Transform item in children)
		{
			// Detaching happens right away while Destroy waits until the end of the frame, so the
			// Reposition below only lays out the new rewards.
			item.parent = null;
			UnityEngine.Object.Destroy(item.gameObject);
		}
		// Rewards 1 and 2 are added when their count is above 0, and rewards 3 to 5 when their
		// item id is not 0.
		if (dailyMission.reward1Num > 0)
		{
			AddPowerUpReward(dailyMission.reward1Type, dailyMission.reward1Item, dailyMission.reward1Num);
		}
		if (dailyMission.reward2Num > 0)
		{
			AddPowerUpReward(dailyMission.reward2Type, dailyMission.reward2Item, dailyMission.reward2Num);
		}
		if (dailyMission.reward3Item != 0)
		{
			AddPowerUpReward(dailyMission.reward3Type, dailyMission.reward3Item, dailyMission.reward3Num);
		}
		if (dailyMission.reward4Item != 0)
		{
			AddPowerUpReward(dailyMission.reward4Type, dailyMission.reward4Item, dailyMission.reward4Num);
		}
		if (dailyMission.reward5Item != 0)
		{
			AddPowerUpReward(dailyMission.reward5Type, dailyMission.reward5Item, dailyMission.reward5Num);
		}
		rewardContainer.Reposition();
	}

	private void AddPowerUpReward(BonusType type, int itemId, int count)
	{
		GameObject gameObject = NGUITools.AddChild(rewardContainer.gameObject, rewardRenderer);
		gameObject.GetComponent<RewardBattleItem>().SetData(type, itemId, count);
	}

	public void onClick()
	{
		if (onBattle != null)
		{
			onBattle();
		}
	}
}
