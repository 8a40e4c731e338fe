// Stand-in for the NGUI library: the controls (UIButton, UIToggle, UIInput, progress and scroll bars, UIEventListener, UILocalize) reacting to the OnClick message.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Runs onClick when clicked while enabled, and tints its widget: defaultColor when enabled, disabledColor when not.</summary>
public class UIButton : MonoBehaviour
{
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] Color mDefaultColor = Color.white;
	[SerializeField] string mNormalSprite;
	[SerializeField] bool mInitDone;

	/// <summary>Takes the resting colour and sprite from the widget, once, as the button finds them.</summary>
	void Init()
	{
		if (mInitDone)
		{
			return;
		}
		mInitDone = true;
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			mDefaultColor = widget.color;
		}
		UISprite sprite = GetComponent<UISprite>();
		if (sprite != null)
		{
			mNormalSprite = sprite.spriteName;
		}
	}

	void Awake()
	{
		Init();
	}

	/// <summary>A button without a collider is enabled with the component; with one, with the collider.</summary>
	public bool isEnabled
	{
		get
		{
			Collider c = collider;
			return enabled && (c == null || c.enabled);
		}
		set
		{
			Init();
			Collider c = collider;
			if (c != null)
			{
				c.enabled = value;
			}
			else
			{
				enabled = value;
			}
			UpdateColor();
		}
	}

	public Color defaultColor
	{
		get
		{
			Init();
			return mDefaultColor;
		}
		set
		{
			Init();
			mDefaultColor = value;
			UpdateColor();
		}
	}

	public string normalSprite
	{
		get
		{
			Init();
			return mNormalSprite;
		}
		set
		{
			Init();
			mNormalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null && isEnabled)
			{
				sprite.spriteName = value;
			}
		}
	}

	void UpdateColor()
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.color = isEnabled ? mDefaultColor : disabledColor;
		}
	}

	void OnClick()
	{
		if (isEnabled)
		{
			EventDelegate.Execute(onClick);
		}
	}
}

/// <summary>A check box: clicking flips value; toggles sharing a group other than 0 are radio buttons.</summary>
public class UIToggle : MonoBehaviour
{
	/// <summary>The toggle whose onChange is running.</summary>
	public static UIToggle current;

	static readonly List<UIToggle> list = new List<UIToggle>();

	public int group;
	public bool startsActive;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[NonSerialized] bool mIsActive = true;
	[NonSerialized] bool mStarted;

	/// <summary>Before Start the value is the starting state; Start applies it and notifies, as NGUI does.</summary>
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted)
			{
				startsActive = value;
			}
			else if (group == 0 || value || optionCanBeNone)
			{
				Set(value);
			}
		}
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	void Start()
	{
		if (mStarted)
		{
			return;
		}
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnClick()
	{
		Collider c = collider;
		if (enabled && (c == null || c.enabled))
		{
			value = !value;
		}
	}

	public void Set(bool state)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			return;
		}
		if (mIsActive == state)
		{
			return;
		}
		if (group != 0 && state)
		{
			foreach (UIToggle other in list.ToArray())
			{
				if (other != this && other.group == group)
				{
					other.Set(false);
				}
			}
		}
		mIsActive = state;
		EventDelegate.Execute(onChange, ref current, this);
	}
}

/// <summary>A text field: the host types by setting value (onChange runs) and submits with Submit (onSubmit runs).</summary>
public class UIInput : MonoBehaviour
{
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mValue = string.Empty;

	public string value
	{
		get { return mValue; }
		set
		{
			string text = value ?? string.Empty;
			if (mValue != text)
			{
				mValue = text;
				EventDelegate.Execute(onChange);
			}
		}
	}

	public void Submit()
	{
		EventDelegate.Execute(onSubmit);
	}
}

/// <summary>A bar whose value runs from 0 to 1; onChange runs when it changes.</summary>
public class UIProgressBar : MonoBehaviour
{
	/// <summary>The bar whose onChange is running.</summary>
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v)
			{
				return;
			}
			mValue = v;
			EventDelegate.Execute(onChange, ref current, this);
		}
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UIProgressBar
{
}

/// <summary>Forwards the OnClick message to a delegate, for objects without a button.</summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	void OnClick()
	{
		if (onClick != null)
		{
			onClick(gameObject);
		}
	}

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null)
		{
			listener = go.AddComponent<UIEventListener>();
		}
		return listener;
	}
}

/// <summary>Sets its label's text to the localised key when it starts and whenever it is enabled again.</summary>
public class UILocalize : MonoBehaviour
{
	public string key;

	[NonSerialized] bool mStarted;

	void OnEnable()
	{
		if (mStarted)
		{
			OnLocalize();
		}
	}

	void Start()
	{
		mStarted = true;
		OnLocalize();
	}

	void OnLocalize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null)
		{
			return;
		}
		if (string.IsNullOrEmpty(key))
		{
			key = label.text;
		}
		if (!string.IsNullOrEmpty(key))
		{
			label.text = Localization.Get(key);
		}
	}
}
