/*
 * An empty serializable player data class.
 */
using UnityEngine;

[System.Serializable]
public class PlayerData {
    public PlayerData() {
    }
}
