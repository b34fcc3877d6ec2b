/*
 * Shows a racer's speed on a UI slider inverted, so the slider rises as speed falls, within
 * [minSpeed, maxSpeed].
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class SliderAcceleration : MonoBehaviour {

    public SpeedRacing speedRacing;
    private Slider slider;

	void Start ()
    {
        slider = GetComponent<Slider>();
        slider.minValue = speedRacing.minSpeed;
        slider.maxValue = speedRacing.maxSpeed;
        slider.value = speedRacing.maxSpeed - speedRacing.roadMoving.speed;
    }

    void Update()
    {
        // Example: maxSpeed 200, minSpeed 0.8 and speed 50 give 150.8; it is written only when it
        // changes.
        float _val = speedRacing.maxSpeed - speedRacing.roadMoving.speed + speedRacing.minSpeed;
        if (slider.value != _val)
            slider.value = _val;
    }
}
