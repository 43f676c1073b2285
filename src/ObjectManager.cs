/*
 * Holds references to a test object, item sprites and the visual manager, and sets up an empty
 * object list and an ID map when the component wakes.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class ObjectManager : MonoBehaviour {
    public TCGameObject testGameObject;
    public TCGameObject rawTCGameObject;
    int testCount = 5;
    private List<TCGameObject> allGameObjects;
    private Dictionary<string, TCGameObject> idGameObjectMap;
    public VisualManager visualManager;
    public List<Sprite> itemSprites;

    void Awake() {
        allGameObjects = new List<TCGameObject>();
        idGameObjectMap = new Dictionary<string, TCGameObject>();
    }

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {

    }

    public void ChangeThemeTest() {
    }
}
