/*
 * Plays a side-view jump for a single-player horse: entering a trigger tagged as an obstacle sets
 * the Animator's Jump flag, and Update clears it once timeJumping seconds have built up.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AIHorse : MonoBehaviour
{
    private float lastTimeJumping;

    public string tagObstacle = "Obstacle";

    public bool isJumping = false;
    public Animator sideAnimator;

    public float timeJumping = 1f;

   
    void Start()
    {
        if (GameModes.mode != GameModes.Mode.SinglePlayer)
        {
            // Outside single-player the horse's grandparent object is removed, so the horse exists
            // only in that mode.
            Destroy(transform.parent.parent.gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isJumping)
        {
            lastTimeJumping += Time.deltaTime;

            if (lastTimeJumping >= timeJumping)
            {
                lastTimeJumping = 0;
                isJumping = false;
                sideAnimator.SetBool("Jump", false);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(tagObstacle))
        {
            sideAnimator.SetBool("Jump", true);
            lastTimeJumping = 0;
            isJumping = true;
        }
    }
}
