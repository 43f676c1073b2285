/*
 * A road that can flash its attached crosswalk and play its own particle effect there.
 */
using UnityEngine.Events;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CompleteProject;

public class RoadBehavior : MonoBehaviour {
    public SpriteRenderer crosswalkAttached;
    public ParticleSystem partyParticles;
    public List<MovingObject> movingObjects;

    /// <summary>
    /// A copy of the assigned particle prefab is made, so each road moves and plays its own
    /// instance.
    /// </summary>
    private void Awake() {
        if (partyParticles) {
            partyParticles = Instantiate(partyParticles);
        }
    }

    public void BlinkCrosswalk() {
        if (crosswalkAttached) {
            if (partyParticles) {
                partyParticles.transform.position = crosswalkAttached.transform.position;
                partyParticles.transform.eulerAngles = crosswalkAttached.transform.eulerAngles;
                partyParticles.Play();
            }
            StartCoroutine(BlinkOperation());
        }
    }

    /// <summary>
    /// The blue channel drops by 8 per second from 1 to 0, turning white into yellow, then rises
    /// back. Each pass takes about 0.125 s, and the color is finally set to exact white.
    /// </summary>
    private IEnumerator BlinkOperation() {
        Color color = Color.white;
        crosswalkAttached.color = color;
        
        while (color.b > 0f) {
            color.b -= Time.deltaTime * 8f;
            crosswalkAttached.color = color;
            yield return new WaitForEndOfFrame();
        }
        while (color.b < 1f) {
            color.b += Time.deltaTime * 8f;
            crosswalkAttached.color = color;
            yield return new WaitForEndOfFrame();
        }
        color = Color.white;
        crosswalkAttached.color = color;
    }
}
