/*
 * Sets each listed GameObject active or inactive, following shouldEnable, once when this object
 * awakes.
 */
using UnityEngine;
using System.Collections.Generic;

public class RC_EnableOnAwake : MonoBehaviour
{
    public bool shouldEnable = true;
    public List<GameObject> targets = new List<GameObject>();

    void Awake()
    {
        for (int i = 0; i < targets.Count; i++)
        {
            targets[i].SetActive(shouldEnable);
        }
    }

    /// <summary>
    /// Targets added after Awake are not changed by this script.
    /// </summary>
    public void AddTarget(GameObject go)
    {
        targets.Add(go);
    }
}
