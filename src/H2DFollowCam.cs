using UnityEngine;

/// <summary>
/// Class that implements an advanced 2D following camera. Set your 2D cameras max and min x and y 
/// coordinates in the inspector to enable clamping.
/// </summary>
[AddComponentMenu("H2D/Camera/Follow Cam")]
public class H2DFollowCam : MonoBehaviour 
{
    public GameObject[] targets;        // An array of objects to track
    public Transform maxPositions;      // The max clamp values
    public Transform minPositions;      // The min clamp values

    void Start () 
    {
        // A quick fail safe check
        if(maxPositions == null || minPositions == null)
        {
            // Placeholder bounds at float extremes make the clamp a no-op. If only one bound is
            // assigned, both are still replaced.
            GameObject maxBoundsObject = new GameObject();
            maxPositions = maxBoundsObject.transform;
            maxPositions.position = new Vector3(float.MaxValue, float.MaxValue, 0.0f);

            GameObject minBoundsObject = new GameObject();
            minPositions = minBoundsObject.transform;
            minPositions.position = new Vector3(float.MinValue, float.MinValue, 0.0f);
        }
    }
	
    /// <summary>
    /// Move the camera object
    /// </summary>
	void Update () 
    {
        transform.position = FindCenterPoint();
	}

    /// <summary>
    /// Calculate the centermost point between all tracking objects by combining bounds
    /// </summary>
    /// <returns>A point in between</returns>
    Vector3 FindCenterPoint()
    {
        if(targets.Length == 0)
        {
            return Vector3.zero;
        }

        // Starts from the first target with zero size so the box covers only target positions, not
        // the origin.
        var bounds = new Bounds(targets[0].transform.position, Vector3.zero);
        for (int i = 0; i < targets.Length; i++)
        {
            bounds.Encapsulate(targets[i].transform.position);
        }
        var result = bounds.center;

        // Clamp the solution 
        result.x = Mathf.Clamp(result.x, minPositions.position.x, maxPositions.position.x);
        result.y = Mathf.Clamp(result.y, minPositions.position.y, maxPositions.position.y);
        // Keeps the camera's own depth so it does not move onto the targets' z plane.
        result.z = this.transform.position.z;
        return result;
    }
}
