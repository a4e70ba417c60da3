// A small working replacement of Unity's Standard Assets (see README): FollowTarget, and the
// ImageEffects namespace, which the scripts only name in a using.
using UnityEngine;

namespace UnityStandardAssets.Utility
{
	/// <summary>Puts its object at the target's x and y every LateUpdate, keeping its own z.</summary>
	public class FollowTarget : MonoBehaviour
	{
		public Transform target;

		void LateUpdate()
		{
			if (target == null) return;
			transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
		}
	}
}

namespace UnityStandardAssets.ImageEffects
{
	/// <summary>Nothing of this namespace is called; this internal marker only makes the namespace exist for the using.</summary>
	internal static class Namespace { }
}
