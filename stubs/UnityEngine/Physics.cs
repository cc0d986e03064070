// Stand-ins for UnityEngine.Physics, Collider, BoxCollider and RaycastHit: there is no scene geometry, so a ray hits
// the collider of the object that the host's `click` touched, while that touch lasts, at the click's point (else at
// the object's position).
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Vector3 point { get; internal set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public bool Raycast(Ray iRay, out RaycastHit oHit, float iDistance)
		{
			oHit = new RaycastHit();
			if (Physics.Touched() != this) return false;
			oHit = new RaycastHit { collider = this, point = Input.sPoint ?? transform.position };
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public static class Physics
	{
		internal static Collider Touched()
		{
			GameObject aGo = Input.sTouched;
			if (aGo == null || !aGo.activeInHierarchy) return null;
			var aCol = (Collider)aGo.FindComp(typeof(Collider));
			return aCol != null && aCol.enabled ? aCol : null;
		}

		public static bool Raycast(Ray iRay, out RaycastHit oHit, float iDistance)
		{
			oHit = new RaycastHit();
			Collider aCol = Touched();
			return aCol != null && aCol.Raycast(iRay, out oHit, iDistance);
		}
	}
}
