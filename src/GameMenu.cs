using UnityEngine;
using UnityEngine.UI;

public class GameMenu : MonoBehaviour
{
    public static GameMenu Instance;

    public event System.Action OnReplaySuccess;

    public GameObject endPanel;
    public Text textEnd;
    public string winText = "You win!";
    public string loseText = "You lose";

    private const string tempScore = " Score: {0}";

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows the end panel; a score of -1 means there is none to show.
    /// </summary>
    public void OnEnd(bool win, int score = -1, int extra = 0)
    {
        textEnd.text = win ? winText : loseText;
        if (score >= 0)
            textEnd.text += string.Format(tempScore, score);
        endPanel.SetActive(true);
    }

    /// <summary>
    /// The end panel's replay button.
    /// </summary>
    public void OnBtnReplay()
    {
        endPanel.SetActive(false);
        if (OnReplaySuccess != null)
            OnReplaySuccess();
    }
}
