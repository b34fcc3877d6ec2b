using UnityEngine;

public class Heart : MonoBehaviour
{
    public GameObject[] hearts;

    /// <summary>
    /// Shows the first health icons and hides the rest.
    /// </summary>
    public void SetHealth(int health)
    {
        for (int i = 0; i < hearts.Length; i++)
            hearts[i].SetActive(i < health);
    }
}
