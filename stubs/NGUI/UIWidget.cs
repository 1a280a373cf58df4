// Stands in for NGUI's widget classes (UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel, UIPanel):
// the state the game reads and writes, kept in serialized fields so Instantiate copies it. Nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	UIRect mParent;
	bool mParentFound;

	public abstract float alpha { get; set; }

	/// <summary>The nearest UIRect above this one in the hierarchy (null at the top), cached until ParentHasChanged.</summary>
	public UIRect parent
	{
		get
		{
			if (!mParentFound)
			{
				mParentFound = true;
				mParent = null;
				for (Transform t = transform.parent; t != null && mParent == null; t = t.parent)
					mParent = t.GetComponent<UIRect>();
			}
			return mParent;
		}
	}

	/// <summary>Call after reparenting: the parent is looked up again.</summary>
	public virtual void ParentHasChanged()
	{
		mParentFound = false;
	}
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;

	public override float alpha
	{
		get { return color.a; }
		set { color = new Color(color.r, color.g, color.b, value); }
	}

	/// <summary>Rounds the local position to whole pixels and sets the scale back to one (keeping mirroring).</summary>
	public virtual void MakePixelPerfect()
	{
		Transform t = transform;
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
		Vector3 s = t.localScale;
		t.localScale = new Vector3(s.x < 0f ? -1f : 1f, s.y < 0f ? -1f : 1f, 1f);
	}
}

public abstract class UIBasicSprite : UIWidget
{
	[SerializeField] float mFillAmount = 1f;

	/// <summary>Visible part of a filled sprite, 0 to 1.</summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;

	/// <summary>Also gives the widget the size of its sprite when the atlas knows it.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData sprite = atlas != null ? atlas.GetSprite(spriteName) : null;
		if (sprite == null) return;
		width = sprite.width;
		height = sprite.height;
	}
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}
}
