using UnityEngine;

/// <summary>
/// While enabled, hides and shows target every interval seconds; after time seconds it shows the
/// target again and turns itself off.
/// </summary>
public class Blinking : MonoBehaviour
{
    public GameObject target;
    public float interval = 0.2f;
    public float time = 3;

    private float lastTime;

    void Update()
    {
        lastTime += Time.deltaTime;
        if (lastTime >= time)
        {
            enabled = false;
            return;
        }

        target.SetActive((int)(lastTime / interval) % 2 == 1);
    }

    void OnDisable()
    {
        lastTime = 0;
        target.SetActive(true);
    }
}
