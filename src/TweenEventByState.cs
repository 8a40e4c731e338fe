using System;
using UnityEngine;

/// <summary>
/// A tween that passes through its states in turn over its duration, running each state's action as
/// it enters it; looping starts again at the first.
/// </summary>
public class TweenEventByState : UITweener
{
	private Action[] states;
	private int current;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		int state = Mathf.Min((int)(factor * states.Length), states.Length - 1);
		if (state != current)
		{
			current = state;
			states[state]();
		}
	}

	public static TweenEventByState Begin(GameObject go, float duration, params Action[] states)
	{
		TweenEventByState comp = Begin<TweenEventByState>(go, duration);
		comp.states = states;
		comp.current = -1;
		return comp;
	}
}
