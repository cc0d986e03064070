// Stand-in for NGUI 2's widgets (UIWidget, UILabel, UISprite and its sliced/filled kinds) and the assets they use
// (UIAtlas, UIFont): nothing is drawn, each widget holds what is set on it. The host's `screen` line prints the
// `text` of every enabled UILabel.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public int depth;
	public Pivot pivot = Pivot.Center;

	public float alpha { get { return color.a; } set { Color aColor = color; aColor.a = value; color = aColor; } }
	public Transform cachedTransform { get { return transform; } }

	// The panel that draws this widget: the nearest UIPanel on it or above it.
	public UIPanel panel
	{
		get
		{
			for (Transform aTrans = transform; aTrans != null; aTrans = aTrans.parent)
			{
				UIPanel aPanel = aTrans.GetComponent<UIPanel>();
				if (aPanel != null) return aPanel;
			}
			return null;
		}
	}

	// Snapping to whole screen pixels only matters to a renderer; nothing is drawn here.
	public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	public string text = "";
	public UIFont font;
	public int lineWidth;
	public int maxLineCount;
	public bool supportEncoding = true;
	public Effect effectStyle;
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
	float mFillAmount = 1f;
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISlicedSprite : UISprite { }

public class UIFilledSprite : UISprite { }

public class UIAtlas : MonoBehaviour { }

public class UIFont : MonoBehaviour { }
