using System;

namespace Tanks
{
	/// <summary>
	/// What a mission's scenario asks to be done at points of the battle.
	/// </summary>
	public class MissionActions
	{
		public Action OnGameEnd;
	}
}
