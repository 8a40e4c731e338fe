// Stand-in for the NGUI library: the drawn widgets (UIRect, UIWidget, UILabel, UISprite, UITexture), their panel and root, keeping their state.
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint(float relative)
		{
			this.relative = relative;
		}

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}

		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			Set(relative, absolute);
		}
	}

	// Anchors are kept as set; nothing is laid out from them, since nothing is drawn.
	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	[SerializeField] protected int mDepth;

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public abstract float alpha { get; set; }

	/// <summary>Stretches the rectangle over the target's.</summary>
	public void SetAnchor(GameObject go)
	{
		SetAnchor(go, 0, 0, 0, 0);
	}

	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		Transform t = go != null ? go.transform : null;
		leftAnchor.Set(t, 0f, left);
		rightAnchor.Set(t, 1f, right);
		bottomAnchor.Set(t, 0f, bottom);
		topAnchor.Set(t, 1f, top);
	}
}

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int width
	{
		get { return mWidth; }
		set
		{
			mWidth = value;
			OnResize();
		}
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value; }
	}

	protected virtual void OnResize()
	{
	}
}

public class UILabel : UIWidget
{
	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight
	}

	[SerializeField] string mText = string.Empty;
	[SerializeField] int mFontSize = 16;
	[SerializeField] int mSpacingY;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? string.Empty;
			OnResize();
		}
	}

	public int fontSize
	{
		get { return mFontSize; }
		set
		{
			mFontSize = value;
			OnResize();
		}
	}

	public int spacingY
	{
		get { return mSpacingY; }
		set
		{
			mSpacingY = value;
			OnResize();
		}
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set
		{
			mOverflow = value;
			OnResize();
		}
	}

	/// <summary>The text as shown: without NGUI's colour and style codes.</summary>
	internal string shownText
	{
		get { return Regex.Replace(mText, @"\[(?:[0-9a-fA-F]{6}(?:[0-9a-fA-F]{2})?|-|/?[biusc]|/?sub|/?sup)\]", string.Empty); }
	}

	/// <summary>A label that resizes to its text grows by lines, its glyphs counted half the font size wide (there is no font to measure).</summary>
	protected override void OnResize()
	{
		if (mOverflow != Overflow.ResizeHeight && mOverflow != Overflow.ResizeFreely)
		{
			return;
		}
		float glyph = Mathf.Max(1f, mFontSize * 0.5f);
		string[] paragraphs = shownText.Split('\n');
		int perLine = Mathf.Max(1, Mathf.FloorToInt(mWidth / glyph));
		int lines = 0;
		int longest = 0;
		foreach (string p in paragraphs)
		{
			longest = Mathf.Max(longest, p.Length);
			lines += mOverflow == Overflow.ResizeFreely ? 1 : Mathf.Max(1, Mathf.CeilToInt(p.Length / (float)perLine));
		}
		if (mOverflow == Overflow.ResizeFreely)
		{
			mWidth = Mathf.Max(2, Mathf.CeilToInt(longest * glyph));
		}
		mHeight = Mathf.Max(2, lines * mFontSize + (lines - 1) * mSpacingY);
	}
}

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = string.Empty;
	[NonSerialized] UIAtlas mAtlas;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value ?? string.Empty; }
	}

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMaterial;
	[SerializeField] Shader mShader;
	[SerializeField] Vector4 mBorder = Vector4.zero;

	public Texture mainTexture
	{
		get { return mTexture != null ? mTexture : mMaterial != null ? mMaterial.mainTexture : null; }
		set { mTexture = value; }
	}

	public Material material
	{
		get { return mMaterial; }
		set { mMaterial = value; }
	}

	public Shader shader
	{
		get { return mShader != null ? mShader : mMaterial != null ? mMaterial.shader : null; }
		set { mShader = value; }
	}

	/// <summary>Left, bottom, right and top borders of a sliced texture.</summary>
	public Vector4 border
	{
		get { return mBorder; }
		set { mBorder = value; }
	}
}

/// <summary>A sprite atlas; sprites only keep the reference, as there is no art.</summary>
public class UIAtlas : MonoBehaviour
{
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector4 mClipRange = Vector4.zero;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	/// <summary>Centre x, y and size z, w of the clipped area; a zero size means the panel does not clip.</summary>
	public Vector4 clipRange
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public float width
	{
		get { return mClipRange.z > 0f ? mClipRange.z : NGUITools.screenSize.x; }
	}

	public float height
	{
		get { return mClipRange.w > 0f ? mClipRange.w : NGUITools.screenSize.y; }
	}
}

/// <summary>The top of a user interface: the printer shows the scene roots holding one.</summary>
public class UIRoot : MonoBehaviour
{
}
