/*
 * Runs a step-by-step control tutorial that shows one hint arrow at a time (left, right, up, then
 * the acceleration button) and moves on when the player does that action or stays idle too long.
 * Each input handler counts only while its own arrow is showing. It hides the arrows and calls
 * NextIndex half a second later. NextIndex shows the next arrow and ends the tutorial once
 * indexStep reaches maxStep.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour {

	public bool disableTutorial;

	public float timeFreeze = 1;


	/// <summary>
	/// Static, so once set it holds for every Tutorial instance for the rest of the process; the
	/// shown code never writes it to PlayerPrefs.
	/// </summary>
	public static bool isDisableTutoial = false;

	public GameObject goLeftArrow;
	public GameObject goRightArrow;
	public GameObject goUpArrow;
	public GameObject goBtnArrowAcceleration;

	public int maxStep=4;
	public Blinking blinking;

	public bool removeSaveData;

	public float tutorialCancelTime = 10;
	/// <summary>
	/// Seconds since the last accepted input or idle skip; Update adds deltaTime to it.
	/// </summary>
	float lastCancelTime;
	int indexStep;

	void DisableAll(){
		goLeftArrow.SetActive (false);
		goRightArrow.SetActive (false);
		goUpArrow.SetActive (false);
		goBtnArrowAcceleration.SetActive (false);
	}
	void NextIndex(){
		indexStep++;
		// With maxStep 4: step 1 shows right, 2 up, 3 acceleration; step 4 shows nothing and ends
		// the tutorial.
		switch(indexStep){
		case 1:
			goRightArrow.SetActive (true);
			break;
		case 2:
			goUpArrow.SetActive (true);
			break;
		case 3:
			goBtnArrowAcceleration.SetActive (true);
			break;
		}

		CheckDisableTutorual ();
	}
	void Start () {
		if(removeSaveData){ 
			PlayerPrefs.DeleteAll ();
		}

		DisableAll ();

		if (disableTutorial) {
			blinking.enabled = false;
			enabled = false;
			return;
		}



		if (!isDisableTutoial) {
			goLeftArrow.SetActive (true);
		}

		blinking.enabled = !isDisableTutoial;
	}

	public void OnLeftMove(){
		if (isDisableTutoial)
			return;

		// DisableAll hides this arrow, so repeat calls during the 0.5 s delay are ignored and a
		// step cannot advance twice.
		if (goLeftArrow.activeSelf == false)
			return;

		lastCancelTime = 0;

		DisableAll ();

		Invoke ("NextIndex", 0.5f);
	}

	public void OnRightMove(){
		if (isDisableTutoial)
			return;

		if (goRightArrow.activeSelf == false)
			return;


		lastCancelTime = 0;

		DisableAll ();

		Invoke ("NextIndex",0.5f);
	}

	public void OnUpMove(){
		if (isDisableTutoial)
			return;

		if (goUpArrow.activeSelf == false)
			return;

		lastCancelTime = 0;

		DisableAll ();

		Invoke ("NextIndex",0.5f);
	}

	public void OnClickBtnAcceleration(){
		if (isDisableTutoial)
			return;

		if (goBtnArrowAcceleration.activeSelf == false)
			return;
		lastCancelTime = 0;

		DisableAll ();

		Invoke ("NextIndex",0.5f);
	}

	public void CheckDisableTutorual(){
		if (indexStep >= maxStep) {
			isDisableTutoial = true;
			blinking.enabled = !isDisableTutoial;
			DisableAll ();
		}
	}
	void Update () {

		if (isDisableTutoial)
			return;
		lastCancelTime += Time.deltaTime;
		// An idle player is moved to the next step as if they had done the shown action.
		if (lastCancelTime >= tutorialCancelTime) {
			lastCancelTime = 0;
			DisableAll ();
			NextIndex ();
		}
	}
}
