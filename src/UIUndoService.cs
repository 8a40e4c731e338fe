using System;
using System.Collections.Generic;

/// <summary>
/// Actions waiting for a purchase to succeed (such as a tutorial step to undo), the latest first.
/// </summary>
public class UIUndoService : AbstractService
{
	private static UIUndoService instance;

	public static UIUndoService Instance
	{
		get { return instance ?? (instance = new UIUndoService()); }
	}

	public List<Action> actions = new List<Action>();

	protected UIUndoService()
	{
	}

	public void ExecuteAndUnregisterNextAction()
	{
		if (actions.Count > 0)
		{
			Action action = actions[actions.Count - 1];
			actions.RemoveAt(actions.Count - 1);
			action();
		}
	}
}
