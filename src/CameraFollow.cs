using UnityStandardAssets.Utility;

/// <summary>
/// Camera component that follows its target; H2DCharacterStats points it at the dead body.
/// </summary>
public class CameraFollow : FollowTarget
{
}
