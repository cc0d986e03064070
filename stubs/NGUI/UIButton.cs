// Stand-in for NGUI 2's button scripts and event listener (UIButtonMessage, UIButton, UIButtonColor, UIButtonOffset,
// UIButtonScale, UIButtonSound, UIEventListener). They react to the messages that NGUI's camera sends and that the
// host's `click`/`drag` lines send here: OnPress(bool), OnClick, OnDrop(GameObject).
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }

	void OnPress(bool iPressed) { if (enabled && trigger == (iPressed ? Trigger.OnPress : Trigger.OnRelease)) Send(); }

	// Calls functionName on the target (on this button's own object if none), passing this button's object.
	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject aTarget = target != null ? target : gameObject;
		aTarget.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

// Tints tweenTarget as the button is hovered or pressed; here it holds its colours.
public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = Color.white;
	public Color pressed = Color.grey;
	public Color defaultColor = Color.white;
	public float duration = 0.2f;

	void Awake() { if (tweenTarget == null) tweenTarget = gameObject; }
}

// NGUI derives UIButton from UIButtonColor. Here it is a component of its own, so that the game's
// GetComponent<UIButtonColor>() next to an added UIButton finds the prefab's colour script, as it does in Unity,
// and not the button that the game then destroys it beside (MSettingUI).
public class UIButton : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = Color.white;
	public Color pressed = Color.grey;
	public Color defaultColor = Color.white;
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;

	void Awake() { if (tweenTarget == null) tweenTarget = gameObject; }

	// A disabled button's collider is off, so taps do not reach it.
	public bool isEnabled
	{
		get { Collider aCol = collider; return aCol != null && aCol.enabled; }
		set
		{
			Collider aCol = collider;
			if (aCol != null) aCol.enabled = value;
			UpdateColor(value, false);
		}
	}

	// Tints tweenTarget to defaultColor (enabled) or disabledColor, over duration or at once.
	public void UpdateColor(bool iShouldBeEnabled, bool iImmediate)
	{
		if (tweenTarget == null) return;
		TweenColor.Begin(tweenTarget, iImmediate ? 0f : duration, iShouldBeEnabled ? defaultColor : disabledColor);
	}
}

public class UIButtonOffset : MonoBehaviour { }

public class UIButtonScale : MonoBehaviour { }

public class UIButtonSound : MonoBehaviour { }

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject iGo);
	public delegate void BoolDelegate(GameObject iGo, bool iState);
	public delegate void ObjectDelegate(GameObject iGo, GameObject iObj);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public ObjectDelegate onDrop;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool iPressed) { if (onPress != null) onPress(gameObject, iPressed); }
	void OnDrop(GameObject iDragged) { if (onDrop != null) onDrop(gameObject, iDragged); }

	// The object's listener, added if it has none.
	public static UIEventListener Get(GameObject iGo)
	{
		UIEventListener aListener = iGo.GetComponent<UIEventListener>();
		return aListener != null ? aListener : iGo.AddComponent<UIEventListener>();
	}
}
