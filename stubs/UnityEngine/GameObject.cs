// Stand-in for UnityEngine.GameObject: a named node with a Transform and components, active flags, look-ups,
// messages, and placeholders (missing art) that make each child and component they are asked for.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static List<GameObject> sAll = new List<GameObject>();
		internal List<Component> mComps = new List<Component>();
		internal bool mActiveSelf = true;
		internal bool mPlaceholder;
		internal bool mAsset;  // a prefab asset (Resources.Load, a bundle's prefab): outside the scene, never awake
		Transform mTransform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string iName)
		{
			name = iName;
			mTransform = new Transform();
			Attach(mTransform);
			sAll.Add(this);
		}

		internal static GameObject Placeholder(string iName) { return new GameObject(iName) { mPlaceholder = true }; }
		internal static GameObject Asset(string iName) { return new GameObject(iName) { mPlaceholder = true, mAsset = true }; }

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public bool activeSelf { get { return mActiveSelf; } }
		public bool activeInHierarchy { get { return ActiveInTree && !Root.mAsset; } }
		internal bool ActiveInTree { get { return mActiveSelf && (mTransform.mParent == null || mTransform.mParent.gameObject.ActiveInTree); } }
		internal GameObject Root { get { return mTransform.mParent == null ? this : mTransform.mParent.gameObject.Root; } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if (mActiveSelf == value) return;
			mActiveSelf = value;
			RefreshActive();
		}
		public void SetActiveRecursively(bool iValue)
		{
			foreach (GameObject aGo in Tree(true)) aGo.mActiveSelf = iValue;
			RefreshActive();
		}

		// Runs Awake/OnEnable/OnDisable and stops coroutines where activeInHierarchy has changed under this object.
		internal void RefreshActive()
		{
			foreach (Component aComp in mComps.ToArray()) aComp.Refresh();
			if (!activeInHierarchy) Coroutine.StopOn(this);
			foreach (Transform aChild in mTransform.mChildren.ToArray()) aChild.gameObject.RefreshActive();
		}

		// This object and its descendants, depth first.
		internal IEnumerable<GameObject> Tree(bool iInactive)
		{
			if (!iInactive && !ActiveInTree) yield break;
			yield return this;
			foreach (Transform aChild in mTransform.mChildren.ToArray())
				foreach (GameObject aGo in aChild.gameObject.Tree(iInactive)) yield return aGo;
		}

		internal void Attach(Component iComp)
		{
			iComp.mGameObject = this;
			mComps.Add(iComp);
			if (iComp is MonoBehaviour aMb) MonoBehaviour.sAll.Add(aMb);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type iType)
		{
			var aComp = (Component)Activator.CreateInstance(iType, true);
			Attach(aComp);
			foreach (RequireComponent aReq in iType.GetCustomAttributes(typeof(RequireComponent), true))
				if (FindComp(aReq.m_Type0) == null) AddComponent(aReq.m_Type0);
			aComp.Refresh();
			return aComp;
		}

		internal Component GetComponentAt(int i) { return mComps[i]; }
		internal Component FindComp(Type iType)
		{
			foreach (Component aComp in mComps) if (!aComp.mDestroyed && iType.IsInstanceOfType(aComp)) return aComp;
			return null;
		}

		// A placeholder adds the component it is asked for (abstract types stand for their usual concrete one).
		Component PlaceholderComp(Type iType)
		{
			if (iType == typeof(Collider)) iType = typeof(BoxCollider);
			else if (iType == typeof(Renderer)) iType = typeof(MeshRenderer);
			if (!mPlaceholder || iType.IsAbstract || iType.IsInterface || !typeof(Component).IsAssignableFrom(iType)
				|| iType == typeof(Component) || iType == typeof(Behaviour) || iType == typeof(MonoBehaviour)) return null;
			return AddComponent(iType);
		}

		public Component GetComponent(Type iType) { return FindComp(iType) ?? PlaceholderComp(iType); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type iType)
		{
			foreach (GameObject aGo in Tree(false))
			{
				Component aComp = aGo.FindComp(iType);
				if (aComp != null) return aComp;
			}
			return PlaceholderComp(iType);
		}
		public T[] GetComponents<T>() where T : Component { return Collect<T>(new[] { this }); }
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool iIncludeInactive) where T : Component { return Collect<T>(Tree(iIncludeInactive)); }
		static T[] Collect<T>(IEnumerable<GameObject> iGos) where T : Component
		{
			var aList = new List<T>();
			foreach (GameObject aGo in iGos)
				foreach (Component aComp in aGo.mComps) if (!aComp.mDestroyed && aComp is T aT) aList.Add(aT);
			return aList.ToArray();
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SampleAnimation(AnimationClip iClip, float iTime) { }

		// By name (the shallowest active object of that name, roots first) or by path "A/B/C" from a root.
		public static GameObject Find(string iName)
		{
			string[] aParts = iName.Trim('/').Split('/');
			GameObject aFound = null;
			foreach (GameObject aGo in sAll)
			{
				if (!aGo.activeInHierarchy) continue;
				if (aParts.Length == 1)
				{
					if (aGo.name == iName && (aFound == null || aGo.Depth < aFound.Depth)) aFound = aGo;
					continue;
				}
				if (aGo.mTransform.mParent != null || aGo.name != aParts[0]) continue;
				Transform aT = aGo.mTransform;
				for (int i = 1; i < aParts.Length && aT != null; i++) aT = aT.Child(aParts[i]);
				if (aT != null && aT.gameObject.activeInHierarchy) return aT.gameObject;
			}
			return aFound;
		}
		int Depth { get { return mTransform.mParent == null ? 0 : mTransform.mParent.gameObject.Depth + 1; } }
		public static GameObject[] FindGameObjectsWithTag(string iTag)
		{
			return sAll.FindAll(aGo => aGo.tag == iTag && aGo.activeInHierarchy).ToArray();
		}

		// SendMessage/BroadcastMessage: every behaviour with a method of that name (0 or 1 parameter, public or not).
		public void SendMessage(string iMethod) { Send(iMethod, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string iMethod, SendMessageOptions iOptions) { Send(iMethod, null, false, iOptions); }
		public void SendMessage(string iMethod, object iValue) { Send(iMethod, iValue, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string iMethod, object iValue, SendMessageOptions iOptions) { Send(iMethod, iValue, true, iOptions); }
		public void BroadcastMessage(string iMethod) { BroadcastMessage(iMethod, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string iMethod, object iValue) { BroadcastMessage(iMethod, iValue, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string iMethod, object iValue, SendMessageOptions iOptions)
		{
			bool aFound = false;
			foreach (GameObject aGo in Tree(false)) aFound |= aGo.Deliver(iMethod, iValue, true);
			if (!aFound && iOptions == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + iMethod + " has no receiver!");
		}

		internal void Send(string iMethod, object iValue, bool iHasValue, SendMessageOptions iOptions)
		{
			if (!Deliver(iMethod, iValue, iHasValue) && iOptions == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + iMethod + " has no receiver!");
		}

		bool Deliver(string iMethod, object iValue, bool iHasValue)
		{
			bool aFound = false;
			foreach (Component aComp in mComps.ToArray())
			{
				if (!(aComp is MonoBehaviour aMb) || aMb.mDestroyed) continue;
				MethodInfo aZero = null, aOne = null;
				foreach (MethodInfo aM in CoreReflect.Methods(aMb.GetType(), iMethod))
				{
					ParameterInfo[] aPs = aM.GetParameters();
					if (aPs.Length == 0 && aZero == null) aZero = aM;
					else if (aPs.Length == 1 && aOne == null && iHasValue
						&& (iValue == null ? !aPs[0].ParameterType.IsValueType : aPs[0].ParameterType.IsInstanceOfType(iValue))) aOne = aM;
				}
				if (aOne != null) aMb.Run(aOne, new[] { iValue });
				else if (aZero != null) aMb.Run(aZero, null);
				else continue;
				aFound = true;
			}
			return aFound;
		}

		internal override void DestroyNow(bool iCallGame)
		{
			if (mDestroyed) return;
			foreach (Transform aChild in mTransform.mChildren.ToArray()) aChild.gameObject.DestroyNow(iCallGame);
			Component[] aComps = mComps.ToArray();
			for (int i = aComps.Length - 1; i > 0; i--) aComps[i].DestroyNow(iCallGame);
			mTransform.mDestroyed = true;
			if (mTransform.mParent != null) mTransform.mParent.mChildren.Remove(mTransform);
			mTransform.mParent = null;
			sAll.Remove(this);
			mDestroyed = true;
		}
	}

	// Finds methods by name on a script's class and its bases, public or not (most derived first), cached.
	static class CoreReflect
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> sCache = new Dictionary<(Type, string), MethodInfo[]>();
		public static MethodInfo[] Methods(Type iType, string iName)
		{
			if (sCache.TryGetValue((iType, iName), out MethodInfo[] aFound)) return aFound;
			var aList = new List<MethodInfo>();
			for (Type aT = iType; aT != null && aT != typeof(MonoBehaviour); aT = aT.BaseType)
				foreach (MethodInfo aM in aT.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (aM.Name == iName && !aM.IsGenericMethodDefinition) aList.Add(aM);
			return sCache[(iType, iName)] = aList.ToArray();
		}
		public static MethodInfo Lifecycle(Type iType, string iName)
		{
			foreach (MethodInfo aM in Methods(iType, iName)) if (aM.GetParameters().Length == 0) return aM;
			return null;
		}
	}
}
