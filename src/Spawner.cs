/*
 * Spawns a vehicle on a timer. Update waits for nextSpawnDuration, spawns, then picks a new random
 * wait. Spawn takes a random unlocked item ID from GameManager's player data, fetches that item's
 * pooled object, and sets its speed, heading and shadow sprite. It then ties the object to the
 * parent RoadBehavior, so that same-road collisions are ignored.
 */
using UnityEngine;
using CompleteProject;

public class Spawner : MonoBehaviour {
    public enum SpawnDirection {
        left,
        right,
        up,
        down
    }

    private float lastSpawnTime;
    /// <summary>
    /// The first wait is this inspector value. After each spawn it becomes a random value between
    /// minSpawnDuration and maxSpawnDuration.
    /// </summary>
    public float nextSpawnDuration;
    public float minSpawnDuration = 3.0f;
    public float maxSpawnDuration = 6.0f;
    public float minVelocity = 2.5f;
    public float maxVelocity = 3.0f;
    public SpawnDirection spawnDirection;
    public TCGameObject objectToSpawn;
    /// <summary>
    /// SetSpawning can pause the timer. The elapsed time keeps counting, so a spawn may happen
    /// right after resuming.
    /// </summary>
    private bool spawning = true;

    // Use this for initialization
    void Awake() {
        lastSpawnTime = Time.time;
    }

    public void SetSpawning(bool state) {
        spawning = state;
    }

    // Update is called once per frame
    void Update() {
        if (!spawning) {
            return;
        }
        float time = Time.time;
        float diff = time - lastSpawnTime;
        if (diff >= nextSpawnDuration) {
            Spawn();
            nextSpawnDuration = UnityEngine.Random.Range(minSpawnDuration, maxSpawnDuration);
            lastSpawnTime = time;
        }
    }

    public void Spawn() {
        int unlockedItemCount = 0;
        if(GameManager.Instance.pData.GetInt("unlockedItemCount") !=0) {
            unlockedItemCount = GameManager.Instance.pData.GetInt("unlockedItemCount");
        }
        // With no unlocked items nothing spawns, but Update still resets the timer.
        if (unlockedItemCount == 0) return;
        int randItemIndex = Random.Range(0, unlockedItemCount);
        // The random index picks a position in the unlocked list, not an item ID. For example, a
        // list [0, 2, 5] with index 2 loads item 5.
        int actualLoadIndex = GameManager.Instance.pData.GetUnlockedItemIds()[randItemIndex];

        // Sprite names are 1-based. For example, item ID 0 uses "item1" and "item1_shadow".
        string spriteName = "item" + (actualLoadIndex + 1);
        string spriteNameShadow = "item" + (actualLoadIndex + 1) + "_shadow";

        Sprite actualShadowSprite = null;
        try {
            actualShadowSprite = GameManager.Instance.visualManager.GetSprite(spriteNameShadow);
        }catch {

        }


        // Pooled objects are fetched by the same 0-based item ID.
        TCGameObject shapeObject = GameManager.Instance.poolManager.GetByIndex(actualLoadIndex).GetComponent<TCGameObject>();
        shapeObject.transform.position = transform.position;

        MovingObject moveObj = shapeObject.GetComponent<MovingObject>();        
        moveObj.velocity = UnityEngine.Random.Range(minVelocity, maxVelocity);

        try {
            // Index 1 is the second SpriteRenderer found on the object and its children. If there
            // is none, the exception is ignored and no shadow is set.
            moveObj.GetComponentsInChildren<SpriteRenderer>()[1].sprite = actualShadowSprite;
        } catch { }

        moveObj.overlaySprite.color = new Color(1f, 1f, 1f, 0f);
        Vector3 rot = moveObj.transform.eulerAngles;
        // The rotation points the sprite along its travel direction. For example, moving left uses
        // z = 90.
        switch (spawnDirection) {
            case SpawnDirection.left:
                moveObj.direction = Vector3.left;
                rot = new Vector3(0, 0, 90);
                break;
            case SpawnDirection.right:
                moveObj.direction = Vector3.right;
                rot = new Vector3(0, 0, -90);
                break;
            case SpawnDirection.up:
                moveObj.direction = Vector3.up;
                rot = new Vector3(0, 0, 0);
                break;
            case SpawnDirection.down:
                moveObj.direction = Vector3.down;
                rot = new Vector3(0, 0, 180);
                break;
        }
        shapeObject.transform.eulerAngles = rot;
        shapeObject.gameObject.SetActive(true);
        // The spawner must sit under a RoadBehavior. Both movingOn and the road's list receive
        // this object, so the collision check can skip same-road hits.
        RoadBehavior roadBehavior = GetComponentInParent<RoadBehavior>();
        moveObj.movingOn = roadBehavior;
        moveObj.SetHeadlights(GameManager.nightMode);
        roadBehavior.movingObjects.Add(shapeObject.GetComponent<MovingObject>());

    }
}
