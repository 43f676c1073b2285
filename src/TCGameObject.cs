/*
 * Caches the Themeable, MovingObject and SpriteRenderer found on the same object at Awake;
 * TCGameTransferEvent is a serializable UnityEvent that passes such an object.
 */
using UnityEngine;
using UnityEngine.Events;

public class TCGameObject : MonoBehaviour
{
	string uniqueId;
    public Themeable themeable;
    public MovingObject movingObject;
    public SpriteRenderer spriteRenderer;

    void Awake()
    {
        themeable = GetComponent<Themeable>();
        movingObject = GetComponent<MovingObject>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

}

[System.Serializable]
public class TCGameTransferEvent : UnityEvent<TCGameObject>{

}
