/*
 * Moves the camera each frame toward a focal point computed from its target transforms, easing
 * each axis independently with SmoothDamp. Depending on focusMode, the focal point is the centre
 * of the targets' axis-aligned bounds, their average position, or the first target's position.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class Camera3D : MonoBehaviour {

	public enum FocusMode {BoundingBox, Median, First};

	public List<Transform> targets = new List<Transform>();

	public float   pitch    = 0f;
	public float   heading  = 0f;
	public float   distance = 3f;
	public FocusMode focusMode = FocusMode.BoundingBox;
	public float easing = 0f;

	/// <summary>
	/// Per-axis velocities that SmoothDamp reads and updates; they must persist between Update
	/// calls for the easing to stay smooth.
	/// </summary>
	private float velX = 0f;
	private float velY = 0f;
	private float velZ = 0f;

	private Vector3 focalPoint = Vector3.zero;
	
	void Start () {

	}

	void Update () {
		// With no targets, BoundingBox and First would index targets[0], so they skip the frame;
		// Median carries on and eases toward the origin.
		if (targets.Count == 0 && focusMode != FocusMode.Median) {
			return;
		}
		focalPoint = Vector3.zero;
		if (focusMode == FocusMode.BoundingBox) {
			// Bounds are seeded from the first target so min and max start inside the real range;
			// the loop then revisits it with no effect.
			float minX = targets[0].position.x;
			float maxX = targets[0].position.x;
			float minY = targets[0].position.y;
			float maxY = targets[0].position.y;
			float minZ = targets[0].position.z;
			float maxZ = targets[0].position.z;
			foreach (Transform target in targets) {
				Vector3 pos = target.position;
				// min X
				if (minX > pos.x) {
					minX = pos.x;
				}
				// max X
				if (maxX < pos.x) {
					maxX = pos.x;
				}
				// min Y
				if (minY > pos.y) {
					minY = pos.y;
				}
				// max Y
				if (maxY < pos.y) {
					maxY = pos.y;
				}
				// min Z
				if (minZ > pos.z) {
					minZ = pos.z;
				}
				// max Z
				if (maxZ < pos.z) {
					maxZ = pos.z;
				}
			}
			// Example: targets at x=0, x=1 and x=4 give a focal x of 2, because only the extremes
			// count.
			focalPoint.x = (minX + maxX) / 2;
			focalPoint.y = (minY + maxY) / 2;
			focalPoint.z = (minZ + maxZ) / 2;
		} else if (focusMode == FocusMode.Median) {
			int count = 0;
			foreach (Transform target in targets) {
				count++;
				focalPoint.x += target.position.x;
				focalPoint.y += target.position.y;
				focalPoint.z += target.position.z;
			}
			// Dividing the summed positions by the count gives their average; the guard keeps an
			// empty list from dividing by zero, which leaves the origin.
			focalPoint /= (count == 0 ? 1 : count);
		} else {
			focalPoint = targets[0].position;
		}

		Vector3 pos2 = transform.position;
		// Larger easing values make the camera lag further behind the focal point.
		pos2.x = Mathf.SmoothDamp(pos2.x, focalPoint.x, ref velX, easing);
		pos2.y = Mathf.SmoothDamp(pos2.y, focalPoint.y, ref velY, easing);
		pos2.z = Mathf.SmoothDamp(pos2.z, focalPoint.z, ref velZ, easing);
		transform.position = pos2;
	}
}
