using UnityEngine;

[RequireComponent (typeof (LineRenderer))]
[AddComponentMenu ("Recourse/Util/BezierLine")]
public class RC_BezierLine : MonoBehaviour {
	[Range(1,16)]
	public int fidelity;
	public GameObject start;
	public GameObject end;
	LineRenderer lr;

	Transform startTran;
	Transform endTrans;

	void Start () {
		lr = GetComponent<LineRenderer>();
		// One more vertex than segments, so fidelity 4 gives 5 points, including both ends.
		lr.SetVertexCount(fidelity + 1);
		startTran = start.transform;
		endTrans = end.transform;
	}
	void Update () {
		var startPos = startTran.position;
		var endPos = endTrans.position;
		// t runs from 0 to 1 inclusive; a fidelity of 0 would divide by zero, which the Range
		// attribute keeps out of the Inspector.
		for (int i = 0; i < fidelity + 1; i++) {
			// The control points sit one unit along start's up axis and end's right axis, which
			// sets how the curve bends.
			var pos = CalculateBezierPoint((float)i/(float)fidelity, startPos, startPos + startTran.up, endPos + endTrans.right, endPos);
			pos.z -= 0.01f;
			lr.SetPosition(i, pos);
		}
	}

	/// <summary>
	/// Calculates a point on a cubic bezier curve. 
	/// </summary>
	/// <returns>a point on a cubic bezier curve</returns>
	/// <param name="t">the interpolation percentage</param>
	/// <param name="p0">the starting point</param>
	/// <param name="p1">the first anchor point</param>
		/// <param name="p2">the second anchor point</param>
			/// <param name="p3">the end point</param>
	Vector3 CalculateBezierPoint (float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3) {
		float u = 1 - t;
		float tSquared = t * t;
		float uSquared = u * u;
		float uCubed = uSquared * u;
		float tCubed = tSquared * t;
		
		Vector3 p = uCubed * p0; //first term
		p += 3 * uSquared * t * p1; //second term
		p += 3 * u * tSquared * p2; //third term
		p += tCubed * p3; //fourth term
		
		return p;
	}
}
