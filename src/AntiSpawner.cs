/*
 * Returns moving objects to the GameManager's object pool when they leave this trigger, but only
 * those still listed on the parent road.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class AntiSpawner : MonoBehaviour
{
    TCGameTransferEvent callbacks;

    private void Awake()
    {
        callbacks = new TCGameTransferEvent();
        UnityAction<TCGameObject> func = (TCGameObject obj) => {
            GameManager.Instance.ObjPoolPutBack(obj);
        };

        callbacks.AddListener(func);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (callbacks != null)
        {
            RoadBehavior road = GetComponentInParent<RoadBehavior>();

            MovingObject movingObject = collision.gameObject.GetComponent<MovingObject>();

            if (movingObject && road && road.movingObjects.Contains(movingObject))
            {
                // Removing the object from the road's list first means the road no longer tracks
                // it once it is back in the pool.
                road.movingObjects.Remove(movingObject);
                callbacks.Invoke(collision.gameObject.GetComponent<TCGameObject>());
            }
        }
    }
}
