/*
 * Tracks a user's progress on one quest. The linked Quest is assigned after construction; until
 * then IsCompleted reports false and GetProgressString returns empty. The countdown to a new quest
 * converts server time and adds a configured wait, and rewards are scaled up when the quest was
 * taken for gold.
 */
using System;

namespace Tanks
{
	public class UserQuest
	{
		public int id;
		public int userId;
		public int questId;
		public int slot;
		public int countDeathmatches;
		public int countDominations;
		public int countBaseVsBase;
		public double timeComplete;
		public int count;
		public bool forGold;
		public Quest quest;

		public UserQuest (int id, int userId, int questId, int slot, int countDeathmatches, int countDominations, int countBaseVsBase,
		                  double timeComplete, int count, bool forGold)
		{
			this.id = id;
			this.userId = userId;
			this.questId = questId;
			this.slot = slot;
			this.countDeathmatches = countDeathmatches;
			this.countDominations = countDominations;
			this.countBaseVsBase = countBaseVsBase;
			this.timeComplete = timeComplete;
			this.count = count;
			this.forGold = forGold;
		}

		public bool IsCompleted ()
		{
			if (quest == null)
				return false;
			// Each counter must equal its target exactly, and count is compared with the sum of
			// the frag and both damage targets.
			if (countBaseVsBase == quest.victoryBaseVsBase &&
				countDeathmatches == quest.victoryDeathmatches &&
			    countDominations == quest.victoryDominations &&
			    count == quest.fragCountEnemy + quest.damageCountAlly + quest.damageCountEnemy)
				return true;
			return false;
		}

		public double NewQuestCountdown ()
		{
			// A non-positive completion time means no wait is pending.
			if (timeComplete <= 0.0)
				return 0.0;
			// Adds 3600000 per unit of QuestWaitingTime (one hour in milliseconds); a wait that
			// has passed clamps to zero.
			return Math.Max (0.0, Query.ServerTimeToLocal (timeComplete) - Query.GetTimeNow () + 3600000 * Query.instance.QuestWaitingTime);
		}

		public int GetRewardNum (int reward)
		{
			// The quest must be assigned here. For example, reward1Num 10 with Quest4GoldPercent
			// 25 gives ceil(12.5) = 13.
			if (reward == 1) {
				return forGold
					? Convert.ToInt32 (Math.Ceiling (quest.reward1Num * (1 + Query.instance.Quest4GoldPercent / 100.0)))
					: quest.reward1Num;
			}
			if (reward == 2) {
				return forGold
					? Convert.ToInt32 (Math.Ceiling (quest.reward2Num * (1 + Query.instance.Quest4GoldPercent / 100.0)))
					: quest.reward2Num;
			}
			// Any reward index other than 1 or 2 gives zero.
			return 0;
		}

		
		public string GetProgressString ()
		{
			if (quest == null)
				return string.Empty;
			// For example, targets of 1 deathmatch and 2 dominations with 1 win give "1/3   ";
			// damage targets summing to 500 with count 120 then append "120/500".
			var progress = quest.victoryBaseVsBase + quest.victoryDeathmatches + quest.victoryDominations <= 0
				? string.Empty
				: (countDeathmatches + countBaseVsBase + countDominations) + "/" +
				(quest.victoryBaseVsBase + quest.victoryDeathmatches + quest.victoryDominations) + "   ";
			progress += quest.damageCountAlly + quest.damageCountEnemy + quest.fragCountEnemy <= 0
				? string.Empty
				: count + "/" +
				(quest.damageCountAlly + quest.damageCountEnemy + quest.fragCountEnemy);
			return progress;
		}

	}
}
