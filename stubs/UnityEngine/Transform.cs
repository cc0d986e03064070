// Stand-in for UnityEngine.Transform: parent/children, local and world position, rotation and scale, child look-up.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal List<Transform> mChildren = new List<Transform>();
		Vector3 mLocalPosition = Vector3.zero, mLocalScale = Vector3.one;
		Quaternion mLocalRotation = Quaternion.identity;

		internal Transform() { }

		// Unity 4: setting the parent keeps the world position, rotation and scale.
		public Transform parent
		{
			get { return mParent; }
			set
			{
				if (value == mParent) return;
				Vector3 aPos = position, aScale = lossyScale;
				Quaternion aRot = rotation;
				if (mParent != null) mParent.mChildren.Remove(this);
				mParent = value;
				if (value != null) value.mChildren.Add(this);
				position = aPos;
				rotation = aRot;
				Vector3 aPS = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(Div(aScale.x, aPS.x), Div(aScale.y, aPS.y), Div(aScale.z, aPS.z));
				gameObject.RefreshActive();
			}
		}
		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
		public Vector3 localEulerAngles { get { return mLocalRotation.eulerAngles; } set { mLocalRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.localToWorldMatrix.MultiplyPoint3x4(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}
		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 aLocal = Matrix4x4.TRS(mLocalPosition, mLocalRotation, mLocalScale);
				return mParent == null ? aLocal : mParent.localToWorldMatrix * aLocal;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }
		public Vector3 TransformPoint(Vector3 iPoint) { return localToWorldMatrix.MultiplyPoint3x4(iPoint); }

		public void Translate(Vector3 iBy) { position = position + rotation * iBy; }
		public void Translate(float iX, float iY, float iZ) { Translate(new Vector3(iX, iY, iZ)); }
		public void LookAt(Vector3 iTarget)
		{
			Vector3 aDir = iTarget - position;
			if (aDir != Vector3.zero) rotation = Quaternion.LookRotation(aDir, Vector3.up);
		}
		public void RotateAround(Vector3 iPoint, Vector3 iAxis, float iAngle)
		{
			Quaternion aQ = Quaternion.AngleAxis(iAngle, iAxis);
			position = iPoint + aQ * (position - iPoint);
			rotation = aQ * rotation;
		}

		public int GetChildCount() { return mChildren.Count; }
		public Transform GetChild(int i) { return mChildren[i]; }
		public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }

		internal Transform Child(string iName) { return mChildren.Find(aT => aT.name == iName); }

		// A path "A/B/C" below this one, inactive children included; a placeholder makes the missing part of the path.
		public Transform Find(string iPath)
		{
			Transform aT = this;
			foreach (string aName in iPath.Split('/'))
			{
				Transform aNext = aT.Child(aName);
				if (aNext == null)
				{
					if (!aT.gameObject.mPlaceholder) return null;
					aNext = GameObject.Placeholder(aName).transform;
					aNext.mParent = aT;
					aT.mChildren.Add(aNext);
				}
				aT = aNext;
			}
			return aT;
		}
		public Transform FindChild(string iPath) { return Find(iPath); }
	}
}
