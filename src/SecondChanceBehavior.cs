/*
 * Runs a second-chance countdown on a UI image using unscaled time, so it keeps going while the
 * game's time scale is paused. At timeToCount it stops and invokes timeUpAction once; Start points
 * that action at GameManager. OnEnable resets the counter and fill, so re-enabling the object
 * restarts the countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SecondChanceBehavior : MonoBehaviour
{
    public float timeToCount = 4;
    public Image imageToFill;
    private float currentCounter;

    public UnityAction timeUpAction;
    bool operating;

    void Awake()
    {
        operating = true;
        currentCounter = 0;
        imageToFill.fillAmount = 1f;
    }

    void Start()
    {
        timeUpAction = () => {GameManager.Instance.SecondChanceTimeUp();};
    }

    void OnEnable()
    {
        operating = true;
        currentCounter = 0;
        imageToFill.fillAmount = 1f;
        Debug.Log("burasi calisti");
    }

    // Update is called once per frame
    void Update()
    {
        if(operating)
        {
        currentCounter += Time.unscaledDeltaTime;

        if(currentCounter >= timeToCount)
        {
            currentCounter = timeToCount;
            operating = false;
            if(timeUpAction != null)
            {
                timeUpAction.Invoke();
            }
        }

        // Fill falls linearly from 1 to 0; with timeToCount 4, after 1 second it is (4 - 1) / 4 =
        // 0.75.
        imageToFill.fillAmount = (timeToCount - currentCounter) / timeToCount;
        }
    }
}
