/*
 * Slides this object from a start transform's position to an end transform's position each time
 * the linked screen raises OnWillShow, listening only while this component is enabled. Animate
 * first snaps the chosen axis, or the whole position, to the start, then starts a LeanTween move
 * toward the end after transitionDelay seconds, lasting transitionTime with the chosen ease.
 */
using UnityEngine;

public class RC_UITransition : MonoBehaviour
{
    /// <summary>
    /// X, Y and Z move one axis and keep the other two coordinates as they are; All moves the full
    /// position.
    /// </summary>
    public enum MoveSpace 
    {
        All,
        X,
        Y,
        Z
    }

    public RC_GameScreen screen;

    public Transform startPosition;
    public Transform endPosition;

    public MoveSpace moveSpace = MoveSpace.X;

    public float transitionDelay = 1.0f;
    public float transitionTime = .5f;

    public LeanTweenType ease = LeanTweenType.easeOutExpo;

    void OnEnable()
	{
        screen.OnWillShow += Animate;
	}
	
	void OnDisable()
	{
        screen.OnWillShow -= Animate;
    }

    void Animate()
    {
        if(moveSpace == MoveSpace.X)
        {
            transform.position = new Vector3(startPosition.position.x, transform.position.y, transform.position.z);
            LeanTween.moveX(gameObject, endPosition.position.x, transitionTime).setDelay(transitionDelay).setEase(ease);
        }
        else if(moveSpace == MoveSpace.Y)
        {
            transform.position = new Vector3(transform.position.x, startPosition.position.y, transform.position.z);
            LeanTween.moveY(gameObject, endPosition.position.y, transitionTime).setDelay(transitionDelay).setEase(ease);
        }
        else if(moveSpace == MoveSpace.Z)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, startPosition.position.z);
            LeanTween.moveZ(gameObject, endPosition.position.z, transitionTime).setDelay(transitionDelay).setEase(ease);
        }
        else if(moveSpace == MoveSpace.All)
        {
            transform.position = startPosition.position;
            LeanTween.move(gameObject, endPosition.position, transitionTime).setDelay(transitionDelay).setEase(ease);
        }
    }
}
