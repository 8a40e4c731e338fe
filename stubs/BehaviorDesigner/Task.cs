// Stand-in for the Behavior Designer runtime: the task base classes that tutorial tasks derive from.
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	public enum TaskStatus
	{
		Inactive,
		Failure,
		Success,
		Running
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class TaskCategoryAttribute : Attribute
	{
		public TaskCategoryAttribute(string category)
		{
		}
	}

	/// <summary>One step of a tree: started once, updated each frame while Running, ended when it stops.</summary>
	public abstract class Task
	{
		protected GameObject gameObject;
		protected Transform transform;
		internal bool started;

		public BehaviorTree Owner { get; private set; }

		internal void Bind(BehaviorTree owner)
		{
			Owner = owner;
			gameObject = owner.gameObject;
			transform = owner.transform;
		}

		public virtual void OnStart()
		{
		}

		public virtual TaskStatus OnUpdate()
		{
			return TaskStatus.Success;
		}

		public virtual void OnEnd()
		{
		}

		public virtual void OnBehaviorComplete()
		{
		}
	}

	public abstract class Action : Task
	{
	}

	public abstract class Conditional : Task
	{
	}
}
