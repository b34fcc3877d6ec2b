/*
 * Removes its own game object at start unless the game mode is Score.
 */
using UnityEngine;

public class ScoreTriggers : MonoBehaviour {
	
	void Start ()
    {
	    if(GameModes.mode != GameModes.Mode.Score)
        {
            Destroy(gameObject);
        }
	}

}
