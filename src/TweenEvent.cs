using System;
using UnityEngine;

/// <summary>
/// A tween that moves nothing: it runs its action on each of its steps.
/// </summary>
public class TweenEvent : UITweener
{
	private Action onStep;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (onStep != null)
		{
			onStep();
		}
	}

	public static TweenEvent Begin(GameObject go, Action onStep)
	{
		TweenEvent comp = Begin<TweenEvent>(go, 1f);
		comp.onStep = onStep;
		return comp;
	}
}
