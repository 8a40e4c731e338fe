// Stand-in for the Behavior Designer runtime: the stock Unity tasks of the namespaces the tutorial files import.
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Unity.UnityGameObject
{
	/// <summary>Activates or deactivates the target, or the tree's own object when no target is set.</summary>
	public class SetActive : Action
	{
		public SharedGameObject targetGameObject;
		public SharedBool active;

		public override TaskStatus OnUpdate()
		{
			GameObject target = targetGameObject.Value != null ? targetGameObject.Value : gameObject;
			target.SetActive(active.Value);
			return TaskStatus.Success;
		}
	}
}

namespace BehaviorDesigner.Runtime.Tasks.Unity.UnityInput
{
	/// <summary>Succeeds in the frame the key is pressed.</summary>
	public class IsKeyDown : Conditional
	{
		public KeyCode key;

		public override TaskStatus OnUpdate()
		{
			return Input.GetKeyDown(key) ? TaskStatus.Success : TaskStatus.Failure;
		}
	}
}
