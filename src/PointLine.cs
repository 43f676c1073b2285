/*
 * Scores objects that leave this collider: on exit it sends the object's points to the game
 * manager, then blinks the crosswalk of an enclosing road if one exists.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(BoxCollider2D))]
public class PointLine : MonoBehaviour
{
    BoxCollider2D boxCollider;
    public UnityEvent itemPassedEvent;

    private void Awake()
    {
        boxCollider = GetComponent<BoxCollider2D>();
        // Trigger mode lets objects pass through and raise exit callbacks instead of colliding.
        boxCollider.isTrigger = true;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
       
    }


    private void OnTriggerExit2D(Collider2D collision)
    {
        RoadBehavior parent = GetComponentInParent<RoadBehavior>();
        // Colliders tagged TouchTrigger or BrakeTrigger never score.
        if (this.itemPassedEvent != null && !collision.gameObject.CompareTag("TouchTrigger") && !collision.gameObject.CompareTag("BrakeTrigger"))
        {
           
            MovingObject movingItem = collision.gameObject.GetComponent<MovingObject>();
            GameManager.Instance.VolaItemPassed(movingItem.points);
            if (parent)
            {
                parent.BlinkCrosswalk();
            }
        }
    }
}
