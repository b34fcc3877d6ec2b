/*
 * Copies the player's health onto a UI slider each frame, writing only when the value differs.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class SliderHealth : MonoBehaviour {

    public Player palyer;
    private Slider slider;

    void Start()
    {
        slider = GetComponent<Slider>();
    }

    void Update()
    {
        if (slider.value != palyer.health)
            slider.value = palyer.health;
    }

}
