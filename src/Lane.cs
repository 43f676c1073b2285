/*
 * A themeable road lane that stores which spawn direction it uses.
 */
using UnityEngine;

public class Lane : Themeable {
    public Spawner.SpawnDirection direction;

    // Use this for initialization
    private void Start() {
    }

    // Update is called once per frame
    private void Update() {
        // Intentionally Left Empty
    }
}
