// Stand-in for UnityEngine.Object: the base of every engine object (name, null-on-destroy, Destroy, Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string mName = "";
		internal bool mDestroyed;
		internal static List<Object> sToDestroy = new List<Object>();

		public Object() { }

		public virtual string name { get { return mName; } set { mName = value; } }

		internal static bool IsNull(Object o) { return (object)o == null || o.mDestroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object b ? this == b : o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		// Destroy waits for the end of the frame; DestroyImmediate does it now.
		public static void Destroy(Object iObj) { if (!IsNull(iObj) && !sToDestroy.Contains(iObj)) sToDestroy.Add(iObj); }
		public static void DestroyObject(Object iObj) { Destroy(iObj); }
		public static void DestroyImmediate(Object iObj) { DestroyImmediate(iObj, false); }
		public static void DestroyImmediate(Object iObj, bool iAllowAssets) { if (!IsNull(iObj)) iObj.DestroyNow(true); }
		public static void DontDestroyOnLoad(Object iObj) { }

		internal virtual void DestroyNow(bool iCallGame) { mDestroyed = true; }

		internal static void FlushDestroys()
		{
			while (sToDestroy.Count > 0)
			{
				Object aObj = sToDestroy[0];
				sToDestroy.RemoveAt(0);
				if (!IsNull(aObj)) aObj.DestroyNow(true);
			}
		}

		public static Object Instantiate(Object iOriginal)
		{
			if (iOriginal is GameObject aGo) return CoreCopy.Copy(aGo);
			if (iOriginal is Component aComp) return CoreCopy.Copy(aComp.gameObject).GetComponentAt(aComp.gameObject.mComps.IndexOf(aComp));
			Object aCopy = (Object)iOriginal.MemberwiseClone();
			aCopy.name = iOriginal.name + "(Clone)";
			return aCopy;
		}
	}

	// Copies a GameObject hierarchy with its components' fields; references into the copied hierarchy point at the copies.
	static class CoreCopy
	{
		public static GameObject Copy(GameObject iOriginal)
		{
			var aMap = new Dictionary<Object, Object>();
			GameObject aRoot = CopyTree(iOriginal, null, aMap);
			aRoot.name = iOriginal.name + "(Clone)";
			foreach (var aPair in aMap)
				if (aPair.Key is Component aFrom) CopyFields(aFrom, (Component)aPair.Value, aMap);
			aRoot.transform.localPosition = iOriginal.transform.position;
			aRoot.transform.localRotation = iOriginal.transform.rotation;
			aRoot.transform.localScale = iOriginal.transform.localScale;
			aRoot.RefreshActive();
			return aRoot;
		}

		static GameObject CopyTree(GameObject iFrom, Transform iParent, Dictionary<Object, Object> iMap)
		{
			var aGo = new GameObject(iFrom.name);
			aGo.mPlaceholder = iFrom.mPlaceholder;
			aGo.mActiveSelf = iFrom.mActiveSelf;
			aGo.tag = iFrom.tag;
			aGo.layer = iFrom.layer;
			iMap[iFrom] = aGo;
			Transform aT = aGo.transform, aFromT = iFrom.transform;
			iMap[aFromT] = aT;
			aT.mParent = iParent;
			if (iParent != null) iParent.mChildren.Add(aT);
			aT.localPosition = aFromT.localPosition; aT.localRotation = aFromT.localRotation; aT.localScale = aFromT.localScale;
			foreach (Component aComp in iFrom.mComps)
			{
				if (aComp is Transform) continue;
				var aNew = (Component)Activator.CreateInstance(aComp.GetType(), true);
				aGo.Attach(aNew);
				if (aComp is Behaviour aB) ((Behaviour)aNew).mEnabled = aB.mEnabled;
				iMap[aComp] = aNew;
			}
			foreach (Transform aChild in aFromT.mChildren) CopyTree(aChild.gameObject, aT, iMap);
			return aGo;
		}

		static readonly Type[] sEngineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		// Fields (public or not) that hold values, strings, engine objects or arrays/lists of them; other references keep what the constructor made.
		static void CopyFields(Component iFrom, Component iTo, Dictionary<Object, Object> iMap)
		{
			for (Type aType = iFrom.GetType(); Array.IndexOf(sEngineBases, aType) < 0; aType = aType.BaseType)
				foreach (FieldInfo aF in aType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (aF.IsNotSerialized || aF.IsInitOnly) continue;
					Type aFT = aF.FieldType;
					object aVal = aF.GetValue(iFrom);
					if (aFT.IsValueType || aFT == typeof(string)) aF.SetValue(iTo, aVal);
					else if (typeof(Object).IsAssignableFrom(aFT)) aF.SetValue(iTo, Remap(aVal, iMap));
					else if (aVal is Array aArr && aArr.Rank == 1)
					{
						Array aNew = (Array)aArr.Clone();
						for (int i = 0; i < aNew.Length; i++) aNew.SetValue(Remap(aNew.GetValue(i), iMap), i);
						aF.SetValue(iTo, aNew);
					}
					else if (aVal is IList aList && aFT.IsGenericType && aFT.GetGenericTypeDefinition() == typeof(List<>))
					{
						var aNew = (IList)Activator.CreateInstance(aFT);
						foreach (object aItem in aList) aNew.Add(Remap(aItem, iMap));
						aF.SetValue(iTo, aNew);
					}
				}
		}

		static object Remap(object iVal, Dictionary<Object, Object> iMap)
		{
			return iVal is Object aObj && iMap.TryGetValue(aObj, out Object aTo) ? aTo : iVal;
		}
	}
}
