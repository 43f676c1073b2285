/*
 * A vehicle driven by a Rigidbody2D. FixedUpdate keeps pushing it along direction while it is not
 * stopped. Toggle switches between stopped and moving and flashes an overlay. A collision with
 * something on another road places a shared sparkle effect at the contact point, puts the body
 * into a loose crashed physics state and notifies GameManager.
 */
using UnityEngine.Events;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CompleteProject;

public class MovingObject : MonoBehaviour {
    public int points = 2;
    public Vector3 direction;
    public float velocity = 0;
    public bool stopped = false;
    public bool crashed = false;
    public Rigidbody2D rb2d;
    public SpriteRenderer overlaySprite;
    public SpriteRenderer headlights;
    public RoadBehavior movingOn;
    private ParticleSystem sparkleParticle;
    private Vector3 sparkleParticleDiff = Vector3.zero;
    private Vector3 sparkleParticleRotDiff = Vector3.zero;


    /// <summary>
    /// The normal physics values are restored each time the object is enabled. Crash lowers drag
    /// and mass, so an object reused from a pool would otherwise keep its crashed behaviour.
    /// </summary>
    private void OnEnable() {
        rb2d.drag = 5f;
        rb2d.mass = 1f;
        rb2d.angularDrag = 5f;
        sparkleParticle = null;
    }

    private void Awake() {
        rb2d = GetComponent<Rigidbody2D>();
        movingOn = null;
    }

    /// <summary>
    /// Velocity is overwritten every physics step while the object moves, so collisions and forces
    /// cannot change its course until stopped becomes true.
    /// </summary>
    private void FixedUpdate() {
        if (!stopped) {
            rb2d.velocity = direction * velocity;
        }
    }

    public void Stop() {
        stopped = true;
        // Stop sets a tenth of the cruising speed once, and drag then slows the body further. For
        // example, direction (1,0,0) with velocity 3 leaves (0.3,0,0).
        rb2d.velocity = (direction * velocity) / 10f;
    }

    public void Continue() {
        stopped = false;
    }

    public void Crash() {
        rb2d.drag = 0.9f;
        rb2d.mass = 0.01f;
        rb2d.angularDrag = 3f;
        stopped = true;
        crashed = true;
    }

    /// <summary>
    /// A crashed object ignores toggling, so it cannot be restarted.
    /// </summary>
    public void Toggle() {
        if (crashed) return;
        if (!stopped) {
            Stop();
        } else {
            Continue();
        }
        StartCoroutine(Blink());
    }

    /// <summary>
    /// The overlay alpha rises by 5 per second until it reaches 0.75, which takes about 0.15 s,
    /// then falls back. It ends at exactly 0 because a step can overshoot below zero.
    /// </summary>
    IEnumerator Blink() {
        Color color = new Color(1f, 1f, 1f, 0f);
        while (color.a < 0.75f) {
            yield return new WaitForEndOfFrame();
            color.a += Time.deltaTime * 5f;
            overlaySprite.color = color;
        }
        while (color.a > 0f) {
            yield return new WaitForEndOfFrame();
            color.a -= Time.deltaTime * 5f;
            overlaySprite.color = color;
        }
        color.a = 0f;
        overlaySprite.color = color;
    }

    private void Update() {
        if (sparkleParticle && sparkleParticle.isPlaying) {
        }
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        // Objects whose movingOn is the same road are ignored, so cars in one lane never crash
        // into each other.
        if(movingOn == collision.gameObject.GetComponent<MovingObject>().movingOn) {
            return;
        }
        // The sparkle is placed at the average of the contact points. For example, contacts (0,0)
        // and (2,0) give (1,0). Any exception here is swallowed so that the crash below still
        // happens.
        try {
            sparkleParticle = GameManager.Instance.sparkleTrails;
            if (!sparkleParticle.isPlaying) {
                Vector3 pos = sparkleParticle.transform.position;
                Vector2 sumPoint = Vector2.zero;
                for (int i = 0; i < collision.contactCount; ++i) {
                    sumPoint += collision.GetContact(i).point;
                }
                if(collision.contactCount > 0) {
                    sumPoint /= collision.contactCount;
                }
                pos.x = sumPoint.x;
                pos.y = sumPoint.y;
                sparkleParticle.transform.position = pos;
                sparkleParticleDiff = transform.position - sparkleParticle.transform.position;
                sparkleParticleRotDiff = transform.eulerAngles - sparkleParticle.transform.eulerAngles;
                sparkleParticle.Play();
            }
        } catch { }
        // Crash and the GameManager notification run for every collision with an object from
        // another road, whether or not the sparkle played.
        Crash();
        GameManager.Instance.Crashed();
    }

    public void SetHeadlights(bool on) {
        headlights.gameObject.SetActive(on);
    }
}
