// Stand-in for NGUI 2's panels and layout (UIPanel, UIDrawCall's clipping kinds, UIRoot, UICamera, UIGrid,
// UIDraggablePanel, UIDragPanelContents, UISlider): they hold their settings; UIGrid lays its children out; a drag
// over a panel's contents moves the panel. The touches that NGUI's UICamera turns into OnPress/OnClick/OnDrag/OnDrop
// messages come from the host's lines.
using System.Collections.Generic;
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None, HardClip, AlphaClip, SoftClip }
}

public class UIPanel : MonoBehaviour
{
	public enum DebugInfo { None, Gizmos, Geometry }

	public DebugInfo debugInfo = DebugInfo.Gizmos;
	public UIDrawCall.Clipping clipping;
	public Vector4 clipRange;

	// Rebuilds the draw calls of the panel's widgets; there are none to rebuild here.
	public void Refresh() { }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 960;

	// The UI's pixels to world units: the screen's height (manualHeight pixels: the 640 x 960 screen's, as UISizeAdj
	// works it out) is 2 units high.
	void Update() { transform.localScale = Vector3.one * (2f / manualHeight); }
}

public class UICamera : MonoBehaviour
{
	// This game's own addition to NGUI: set while a puzzle element is being dragged.
	public static bool mIsFixedTimeImmediate;

	// Every event camera, for NGUITools.FindCameraForLayer.
	internal static List<UICamera> sList = new List<UICamera>();

	void Awake() { sList.Add(this); }
	void OnDestroy() { sList.Remove(this); }
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine = 5;   // the prefabs' grids (the soldier list: a 600-pixel panel of 120-pixel cells)
	public bool sorted;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	// Lays the active children out in rows of maxPerLine cells (one row if 0), left to right, top to bottom.
	public void Reposition()
	{
		List<Transform> aList = new List<Transform>();
		foreach (Transform aChild in transform)
		{
			if (aChild.gameObject.activeSelf) aList.Add(aChild);
		}
		if (sorted) aList.Sort((iA, iB) => string.CompareOrdinal(iA.name, iB.name));
		int aX = 0, aY = 0;
		foreach (Transform aChild in aList)
		{
			aChild.localPosition = new Vector3(cellWidth * aX, -cellHeight * aY, aChild.localPosition.z);
			if (++aX >= maxPerLine && maxPerLine > 0) { aX = 0; ++aY; }
		}
	}
}

public class UIDraggablePanel : MonoBehaviour
{
	public enum DragEffect { None, Momentum, MomentumAndSpring }

	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool disableDragIfFits;

	// Scrolls back to the start: the contents' bounds are not known here, so the panel stays where it is.
	public void ResetPosition() { }

	// The contents follow a touch that moved by iDelta pixels (the screen's height is 2 world units); the clipping
	// moves back by as much, so that it stays where it is on the screen.
	public void Drag(Vector2 iDelta)
	{
		if (!enabled) return;
		Matrix4x4 aToLocal = transform.worldToLocalMatrix;
		Vector3 aBy = aToLocal.MultiplyPoint3x4((Vector3)iDelta * (2f / Screen.height)) - aToLocal.MultiplyPoint3x4(Vector3.zero);
		transform.localPosition += aBy;
		UIPanel aPanel = GetComponent<UIPanel>();
		aPanel.clipRange = new Vector4(aPanel.clipRange.x - aBy.x, aPanel.clipRange.y - aBy.y, aPanel.clipRange.z, aPanel.clipRange.w);
	}
}

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	// As NGUI: with none set, the panel is the nearest one above.
	void Start()
	{
		for (Transform aT = transform.parent; aT != null && draggablePanel == null; aT = aT.parent)
		{
			UIDraggablePanel[] aPanels = aT.gameObject.GetComponents<UIDraggablePanel>();
			if (aPanels.Length > 0) draggablePanel = aPanels[0];
		}
	}

	// The touch that pressed these contents moved: their panel follows it.
	void OnDrag(Vector2 iDelta) { if (enabled && draggablePanel != null) draggablePanel.Drag(iDelta); }
}

public class UISlider : MonoBehaviour
{
	float mValue = 1f;
	public float sliderValue { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}
