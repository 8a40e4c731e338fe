using System.Collections.Generic;

/// <summary>
/// The steps of the player's to-do list; the server hears of a step the first time it is done.
/// </summary>
public class TodoService : AbstractService
{
	public enum TodoStepType
	{
		PlayPvP
	}

	private static TodoService instance;

	private readonly HashSet<TodoStepType> done = new HashSet<TodoStepType>();

	public static TodoService Instance
	{
		get
		{
			return instance ?? (instance = new TodoService());
		}
	}

	protected TodoService()
	{
	}

	public void ProcessTodoStepAndSend(TodoStepType step)
	{
		if (done.Add(step))
		{
			NetworkHelper.SendReceiveData<string>("ProcessTodoStep", "{\"s\":" + (int)step + "}", null, null, null);
		}
	}
}
