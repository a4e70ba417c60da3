/*
 * Counts collected items per collectable type, keyed by the type's name, with every type seeded to
 * zero in Start.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("H2D/Game/Inventory")]
public class H2DInventory : MonoBehaviour
{
    private Dictionary<string, int> m_collectables = new Dictionary<string, int>();

    // Use this for initialization
    void Start()
    {
        foreach (H2DCollectable.CollectableType type in System.Enum.GetValues(typeof(H2DCollectable.CollectableType)))
        {
            m_collectables[type.ToString()] = 0;
            Debug.Log("Creating inventory spot for " + type.ToString());
        }
    }

    /// <summary>
    /// itemInfo must hold the collectable type at index 0 and a boxed int amount at index 1, or the
    /// casts throw.
    /// </summary>
    void CollectItem(object[] itemInfo)
    {
        H2DCollectable.CollectableType type = (H2DCollectable.CollectableType)itemInfo[0];
        int amount = (int)itemInfo[1];

        m_collectables[type.ToString()] += amount;
        Debug.Log("Added " + amount + " items of " + type.ToString() + " to inventory");
    }

    void RemoveItem(object[] itemInfo)
    {
        H2DCollectable.CollectableType type = (H2DCollectable.CollectableType)itemInfo[0];
        int amount = (int)itemInfo[1];

        m_collectables[type.ToString()] -= amount;
    }

    public bool HasItem(H2DCollectable.CollectableType type, int amount)
    {
        // Reads the key directly, so calling this before Start has seeded the counts throws
        // KeyNotFoundException.
        if (m_collectables[type.ToString()] >= amount)
        {
            return true;
        }
        return false;
    }

}
