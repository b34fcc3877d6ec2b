/*
 * Accumulates frame time and deactivates the game object once timeDisable seconds pass.
 */
using UnityEngine;

public class TimerDisabler : MonoBehaviour {
    float lastTime = 0;
    public float timeDisable = 5;
    // Update is called once per frame
    void Update() {
        lastTime = lastTime + Time.deltaTime;
        if (lastTime >= timeDisable) {
            // Reset so reactivation starts a full new interval.
            lastTime = 0;
            gameObject.SetActive(false);
        }
    }
}
