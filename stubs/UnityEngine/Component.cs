// Stand-in for UnityEngine.Component: a part of a GameObject; its look-ups and messages go to its GameObject.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public override string name { get { return mGameObject == null ? base.name : mGameObject.name; } set { if (mGameObject == null) base.name = value; else mGameObject.name = value; } }
		public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }

		public Component GetComponent(Type iType) { return mGameObject.GetComponent(iType); }
		public T GetComponent<T>() where T : Component { return mGameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return mGameObject.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type iType) { return mGameObject.GetComponentInChildren(iType); }
		public T[] GetComponents<T>() where T : Component { return mGameObject.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return mGameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool iIncludeInactive) where T : Component { return mGameObject.GetComponentsInChildren<T>(iIncludeInactive); }

		public Animation animation { get { return mGameObject.animation; } }
		public Collider collider { get { return mGameObject.collider; } }
		public Renderer renderer { get { return mGameObject.renderer; } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public void SendMessage(string iMethod) { mGameObject.SendMessage(iMethod); }
		public void SendMessage(string iMethod, SendMessageOptions iOptions) { mGameObject.SendMessage(iMethod, iOptions); }
		public void SendMessage(string iMethod, object iValue) { mGameObject.SendMessage(iMethod, iValue); }
		public void SendMessage(string iMethod, object iValue, SendMessageOptions iOptions) { mGameObject.SendMessage(iMethod, iValue, iOptions); }

		// Brings a script's Awake/OnEnable/OnDisable in line with its GameObject's active state (scripts only).
		internal virtual void Refresh() { }

		internal override void DestroyNow(bool iCallGame)
		{
			if (mDestroyed) return;
			if (this is Transform) { Debug.LogError("Can't destroy the Transform of " + name); return; }
			mGameObject.mComps.Remove(this);
			mDestroyed = true;
		}
	}
}
