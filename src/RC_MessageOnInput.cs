/*
 * On each frame the named input button goes down, sends the named message to target, or with
 * useBroadcast to target and all its children.
 */
using UnityEngine;

public class RC_MessageOnInput : MonoBehaviour
{
    public GameObject target;
    public string input;
    public bool useBroadcast;
    public string message;
	
	void Update ()
    {
	    if(Input.GetButtonDown(input))
        {
            if(useBroadcast)
            {
                target.BroadcastMessage(message);
            }
            else
            {
                target.SendMessage(message);
            }
        }
	}
}
