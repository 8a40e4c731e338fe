// Stand-in for the Behavior Designer runtime: the named variables a tree shares between its tasks.
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
	public abstract class SharedVariable
	{
		public string Name { get; set; }

		public abstract object GetValue();

		public abstract void SetValue(object value);
	}

	public abstract class SharedVariable<T> : SharedVariable
	{
		public T Value { get; set; }

		public override object GetValue()
		{
			return Value;
		}

		public override void SetValue(object value)
		{
			Value = (T)value;
		}
	}

	public class SharedGameObject : SharedVariable<GameObject>
	{
	}

	public class SharedTransform : SharedVariable<Transform>
	{
	}

	public class SharedBool : SharedVariable<bool>
	{
	}
}
