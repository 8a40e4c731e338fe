// Stand-in for the Behavior Designer runtime: the tree component, running its tasks in sequence with the engine's frames.
using System;
using System.Collections.Generic;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
	/// <summary>
	/// Runs its tasks one after another: each task's OnStart once, then OnUpdate every frame while it
	/// returns Running. Success moves on to the next task in the same frame, Failure ends the tree.
	/// When the tree ends, every task gets OnBehaviorComplete.
	/// </summary>
	public class BehaviorTree : MonoBehaviour
	{
		[SerializeField] private List<Task> tasks = new List<Task>();
		[SerializeField] private List<SharedVariable> variables = new List<SharedVariable>();
		[NonSerialized] private int current;
		[NonSerialized] private bool behaviorStarted;
		[NonSerialized] private TaskStatus status = TaskStatus.Inactive;

		public TaskStatus ExecutionStatus
		{
			get { return status; }
		}

		/// <summary>Appends a task, as the tree asset would list it; its unset shared variable fields get empty variables, as the editor gives them.</summary>
		public void AddTask(Task task)
		{
			task.Bind(this);
			foreach (FieldInfo f in task.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (typeof(SharedVariable).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.GetValue(task) == null)
				{
					f.SetValue(task, Activator.CreateInstance(f.FieldType));
				}
			}
			tasks.Add(task);
		}

		public SharedVariable GetVariable(string name)
		{
			return variables.Find(v => v.Name == name);
		}

		public void SetVariable(string name, SharedVariable item)
		{
			if (item == null)
			{
				Debug.LogError("SetVariable: the variable " + name + " is null");
				return;
			}
			item.Name = name;
			int index = variables.FindIndex(v => v.Name == name);
			if (index >= 0)
			{
				variables[index] = item;
			}
			else
			{
				variables.Add(item);
			}
		}

		public void EnableBehavior()
		{
			if (status == TaskStatus.Running)
			{
				return;
			}
			behaviorStarted = true;
			foreach (Task task in tasks)
			{
				task.Bind(this);
				task.started = false;
			}
			current = 0;
			status = TaskStatus.Running;
		}

		public void DisableBehavior()
		{
			if (status != TaskStatus.Running)
			{
				return;
			}
			if (current < tasks.Count && tasks[current].started)
			{
				tasks[current].started = false;
				tasks[current].OnEnd();
			}
			End(TaskStatus.Inactive);
		}

		private void Start()
		{
			if (!behaviorStarted)
			{
				EnableBehavior();
			}
		}

		private void Update()
		{
			while (status == TaskStatus.Running)
			{
				if (current >= tasks.Count)
				{
					End(TaskStatus.Success);
					return;
				}
				Task task = tasks[current];
				if (!task.started)
				{
					task.started = true;
					task.OnStart();
					if (status != TaskStatus.Running)
					{
						return;
					}
				}
				TaskStatus result = task.OnUpdate();
				if (status != TaskStatus.Running || result == TaskStatus.Running)
				{
					return;
				}
				task.started = false;
				task.OnEnd();
				if (result == TaskStatus.Failure)
				{
					End(TaskStatus.Failure);
					return;
				}
				current++;
			}
		}

		private void OnDisable()
		{
			DisableBehavior();
		}

		private void End(TaskStatus result)
		{
			status = result;
			foreach (Task task in tasks.ToArray())
			{
				task.OnBehaviorComplete();
			}
		}
	}
}
