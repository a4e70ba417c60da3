/*
 * Turns a trigger overlap into a pickup: a qualifying collider's GameObject receives this item's
 * type and amount through its CollectItem message, then this item destroys itself.
 */
using UnityEngine;

[AddComponentMenu("H2D/Game/Collectable")]
[RequireComponent(typeof (Collider2D))]
public class H2DCollectable : MonoBehaviour 
{
    public enum CollectableType
    {
        Unknown,
        Health,
        Coin
    }

    public CollectableType type;

    public bool onlyPlayerCollectable = false;

    public int amount = 1;

    void OnTriggerEnter2D(Collider2D coll)
    {
        // With the flag set, only a GameObject tagged "Player" collects; otherwise any GameObject
        // carrying an H2DInventory does.
        if (onlyPlayerCollectable)
        {
            // Tag check on the collider's own GameObject.
            if (coll.gameObject.tag == "Player")
            {
                // SendMessage passes one argument, so type and amount travel together in an object
                // array.
                object[] parameters = new object[] { type, amount };
                coll.gameObject.SendMessage("CollectItem", parameters);
                _Collected();    
            }
        }
        else
        {
            var go = coll.gameObject;
            if (go.GetComponent<H2DInventory>() != null)
            {
                object[] parameters = new object[] {type, amount};
                go.SendMessage("CollectItem", parameters);
                _Collected();
            }
        }
    }

    void _Collected()
    {
        Destroy(this.gameObject);
    }
}
