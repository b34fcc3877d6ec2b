using UnityEngine;
using UnityEngine.UI;

public class FOVSpeed : MonoBehaviour
{

    public RoadMoving roadMoving;

    public Slider slider;
    public Animator camAnimator;
    private float centerSlider;

    private float sliderNormalize;
    public float addSpeedAnimation = 0.5f;


    void Start()
    {
        var min = slider.minValue;
        var max = slider.maxValue;
        centerSlider = max - min;
    }
    // Update is called once per frame
    void Update()
    {
        var max = slider.maxValue - slider.minValue;
        var inter = slider.value - slider.minValue;

        // Normalized slider position, inverted and scaled: min 0, max 10, value 2.5 gives 0.25,
        // then (1 - 0.25) * 0.5 = 0.375.
        var speed = inter / max;
        speed = Mathf.Clamp01((1.0f - speed) * addSpeedAnimation);

        camAnimator.SetFloat("Speed", speed);


    }
}
