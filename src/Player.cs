/*
 * Tracks health and score from trigger contacts and plays hit feedback. Obstacle hits cost health,
 * show dust, play a sound and set the animator's Fail flag, and Update clears dust and Fail once
 * their timers pass. At zero health, Lose reports the end to GameMenu; a successful replay
 * restores 3 health and enables blinking.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    public string tagObstacle = "Obstacle";
    public string tagScore = "ScoreCheckPoint";

    private const string tempScore = "Score: {0}";

	public Text textScore;
	public AudioSource hitSound;
    public Heart heart;
	public Animator horceAnimator;

	public int health = 3; 
	public int damage = 1;
    public GameObject dust;
    public Blinking godModeblinking;
    public float dustime = 2f;
    public float failTime = 2f;

    public int scores;

    /// <summary>
    /// Each timer counts up only while its flag is set and is reset to 0 when it expires.
    /// </summary>
    bool isDustTime;
    bool fail;
    float lastTime;
	float lastTimeDust;
    float lastTimeFail;

    void Start()
    {
        GameMenu.Instance.OnReplaySuccess += OnReplaySuccess;
        if (GameModes.mode == GameModes.Mode.Score)
        {
            textScore.text = string.Format(tempScore, 0);
        }
    }

    void OnReplaySuccess()
    {
        health = 3;
        heart.SetHealth(health);
		godModeblinking.enabled = true;
	}

    public void Update()
    {
        if (isDustTime)
        {
            lastTimeDust += Time.deltaTime;
            if (lastTimeDust > dustime)
            {
                lastTimeDust = 0;
                isDustTime = false;
                dust.SetActive(false);
            }
        }

        if (fail)
        {
            lastTimeFail += Time.deltaTime;
            if (lastTimeFail > failTime)
            {
                lastTimeFail = 0;
                fail = false;
                horceAnimator.SetBool("Fail", false);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (GameModes.mode == GameModes.Mode.Score && other.CompareTag(tagScore))
        {
            ++scores;
            textScore.text = string.Format(tempScore, scores);
        }

        if (other.CompareTag(tagObstacle))
        {
			// Hits are ignored while blinking is enabled or within 0.5 s of the last counted hit.
			if (!godModeblinking.enabled && Time.time - lastTime > 0.5f)
            {
				lastTime = Time.time;
                health -= damage;
                heart.SetHealth(health);
                dust.SetActive(true);
                isDustTime = true;
                lastTimeDust = 0;
				hitSound.Play();
				if (!fail)
				{
					fail = true;
					horceAnimator.SetBool("Fail", fail);
				}
                // Health can go below zero, as with 1 health and damage 3 giving -2, which still
                // triggers the loss.
                if (health <= 0)
                {					
                    Invoke("Lose", 0.4f);
                }
            }
        }
    }

    void Lose()
    {
        hitSound.Stop();
        // Score mode passes true with the final score; other modes pass only false.
        if (GameModes.mode == GameModes.Mode.Score)
        {
            GameMenu.Instance.OnEnd(true, scores);
        }
        else
        {
            GameMenu.Instance.OnEnd(false);
        }
    }
}
