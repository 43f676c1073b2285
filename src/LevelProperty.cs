/*
 * Star score thresholds for a level, creatable as an asset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Level Property")]
public class LevelProperty : ScriptableObject {

    public int oneStarLimit = 10;
    public int twoStarLimit = 20;
    public int threeStarLimit = 30;

}
