/*
 * Counts laps for player and bot objects that cross this trigger in single-player, updates the
 * player's lap label, and ends the game once a tracked object reaches maxLap. Each crossing goes
 * through LapInter, which records the object with lap 1 on its first crossing and increments its
 * count after that. OnTriggerEnter then scans the records for one that has reached the limit.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class FinishGame : MonoBehaviour
{

    public Text textLap;

    public string tagPlayer = "Player";
    public string tagBot = "Bot";

    public int maxLap = 1;
    public float lapMetters = 1600;

    private const string tempLap = "{0}/{1}";

    private List<DataPlayer> listDatPlayer = new List<DataPlayer>();


    void Start()
    {
        if (GameModes.mode != GameModes.Mode.SinglePlayer)
        {
            Destroy(gameObject);
            return;
        }

        // Before any crossing, the label shows lap 1 of maxLap.
        textLap.text = string.Format(tempLap,1, maxLap);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(tagPlayer) || other.CompareTag(tagBot))
        {
            LapInter(other.gameObject);

            var highestLap = 0;

            // Records are checked in the order they were added. The first whose lap count is at
            // least the running highest and at least maxLap decides the result, and win is true
            // only when it carries the player tag.
            foreach (var item in listDatPlayer)
            {
                if (item.lap >= highestLap)
                {
                    highestLap = item.lap;

                    if (highestLap >= maxLap)
                    {
                        var win = item.goPlayer.CompareTag(tagPlayer);
                        GameMenu.Instance.OnEnd(win,-1, 0);
                        return;
                    }
                }
            }
        }
    }

    public void LapInter(GameObject goPlayer)
    {
        if (!HasPlayer(goPlayer))
        {
            DataPlayer dp = new DataPlayer(goPlayer);
            dp.lap = 1;
            listDatPlayer.Add(dp);

            if (goPlayer.CompareTag("Player"))
            {
                // The label shows the completed count plus one, so after the first crossing it
                // reads 2/maxLap.
                textLap.text = string.Format(tempLap, dp.lap + 1, maxLap);
            }
        }
        else
        {
            var count = listDatPlayer.Count;

            for (int i = 0; i < count; i++)
            {
                if (listDatPlayer[i].goPlayer == goPlayer)
                {
                    listDatPlayer[i].lap += 1;

                    // The label stops changing once the next lap would go past maxLap.
                    if (goPlayer.CompareTag("Player") && (listDatPlayer[i].lap + 1) <= maxLap)
                    {
                        textLap.text = string.Format(tempLap, (listDatPlayer[i].lap + 1), maxLap);
                    }                  
                }
            }

           
        }
    }

    bool HasPlayer(GameObject goPlayer)
    {
        foreach (var item in listDatPlayer)
        {
            if (item.goPlayer == goPlayer)
            {
                return true;
            }
        }

        return false;
    }

    class DataPlayer
    {
        public GameObject goPlayer;
        public int lap;

        public DataPlayer(GameObject goPlayer)
        {
            this.goPlayer = goPlayer;
        }
    }
}
