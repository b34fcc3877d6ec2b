/*
 * Sends the camera Animator a Speed value that rises as the slider moves toward its minimum.
 */
using UnityEngine;
using UnityEngine.UI;

public class FOVSpeed : MonoBehaviour
{

    public RoadMoving roadMoving;

    public Slider slider;
    public Animator camAnimator;
    private float rangeSlider;

    private float sliderNormalize;
    public float addSpeedAnimation = 0.5f;


    void Start()
    {
        rangeSlider = slider.maxValue - slider.minValue;
    }
    // Update is called once per frame
    void Update()
    {
        var range = slider.maxValue - slider.minValue;
        var offset = slider.value - slider.minValue;

        var speed = offset / range;
        // Inverted, scaled and clamped to 0..1: with a range of 0..10, a value of 5 and
        // addSpeedAnimation 0.5, speed is (1-0.5)*0.5 = 0.25.
        speed = Mathf.Clamp01((1.0f - speed) * addSpeedAnimation);

        camAnimator.SetFloat("Speed", speed);


    }
}
