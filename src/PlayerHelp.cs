/*
 * Runs the tutorial when the game mode is help. Notes and their animations are shown and hidden on
 * an Invoke timer chain, with helpCount counting the notes that have appeared. Once the third note
 * is hidden, FinishHelp leaves help mode, shows the finish popup, stops the bike and pauses.
 * ReloadScene resets the shared GameManager flags to challenge mode before returning to the menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class PlayerHelp : MonoBehaviour {

	public static PlayerHelp Instance;
	[SerializeField]Text helpText;
	[SerializeField]GameObject helpTxtBg;
	[SerializeField]GameObject helpFinishPopup;
	[SerializeField]GameObject[] helpAnimations;
	int helpCount = 0;
	/// <summary>
	/// Three notes are shown in order as helpCount advances; helpCount reaches 3 after the last
	/// one.
	/// </summary>
	string[] helpNotes = new string[]{"TOUCH TO ACCELERATE", "TOUCH TO BRAKE","CONGRATS!"};
	Collider lastHitted;
	[SerializeField]BikeControl _bike;
	private Vector3 slide = Vector3.zero;
	private Vector3 startSlide = Vector3.zero;
	bool _mouseDown = false;
	int helpsCompleted = 0;
	public bool jumpSlideAllowed = true;
	
	private void Awake () {
		Instance = this;
		helpText.text = string.Empty;
		foreach (var _obj in helpAnimations) {
			_obj.SetActive (false);
		}
		if (GameManager._mode == GameMode.help) {
			// The first note appears three seconds after load.
			Invoke ("ShowInitHelpTxt", 3);
			helpTxtBg.SetActive (false);
		}
	}

	/// <summary>
	/// Each call shows the note and animation for the current helpCount, then advances it, so
	/// helpCount counts the notes already shown.
	/// </summary>
	private void ShowInitHelpTxt () {
		ShowAnimation (helpCount);
		helpTxtBg.SetActive (true);
		helpText.text = helpNotes [helpCount];
		helpCount++;
	}

	public void NextHelp () {
		
		// After the last note the text hides after one second; otherwise it hides after two.
		if (helpCount > 2) {
			Invoke ("HideHelpTxt", 1);
		} else {
			Invoke ("HideHelpTxt", 2);
		}

		Debug.Log ("next help " + helpCount);
		//switch between helps here	
		switch (helpCount) {
		case 1:
			//accelerator UI
			GameObject.Find("accelerate").GetComponent<Image>().raycastTarget = false;
			break;
		}
	}

	void HideHelpTxt () {
		if (GameManager._mode != GameMode.help) {
			return;
		}
		helpTxtBg.SetActive (false);
		helpText.text = " ";
		foreach (var _obj in helpAnimations) {
			_obj.SetActive (false);
		}
		// With helpCount at 2, this shows the next note in 1 s and queues NextHelp in 3 s. At 3,
		// the finish coroutine starts, and the NextHelp queued alongside it is cancelled by
		// FinishHelp before it fires.
		if (helpCount < 3) {
			Invoke ("ShowInitHelpTxt", 1f);
		}
		if (helpCount > 2) {
			StartCoroutine (FinishHelp ());
		}
		if (helpCount > 1) {			
			Invoke ("NextHelp", 3f);
		}
	}

	private void HelpInputsCheck ()
	{
		if (GameManager.isPause || !jumpSlideAllowed) {
			return;
		}

		if (Input.GetMouseButtonDown (0)) {
			// Presses in the outer 5% of the width on either side are ignored.
			if (Input.mousePosition.x > Screen.width * 0.05f) {
				if (Input.mousePosition.x < Screen.width * 0.95f) {
					slide = Vector3.zero;
					startSlide = Vector3.zero;
					startSlide = Input.mousePosition;
					_mouseDown = true;
				}
			}
		}

		if (Input.GetMouseButtonUp (0) && _mouseDown) {
			_mouseDown = false;
			slide = Input.mousePosition - startSlide;
			Debug.Log ("Drag " + slide);
			// A swipe counts only when mostly sideways: at least 50 pixels across and under 100 up
			// or down. The right swipe must come first, then the left.
			if (slide.x >= 50f && slide.y < 100f && slide.y > -100f && helpsCompleted == 0) {
				_bike.RightTurn (2f);
				helpsCompleted = 1;
			} else if (slide.x <= -50f && slide.y < 100f && slide.y > -100f && helpsCompleted == 1) {
				_bike.LeftTurn (2f);
				helpsCompleted = 2;
			}
		}
	}

	IEnumerator FinishHelp () {
		yield return new WaitForSeconds (1f);
		helpTxtBg.SetActive (true);
		helpText.text = "Good luck!";
		// Switching the mode here makes HideHelpTxt, checkPlayerTurn and checkJumpAndSlide do
		// nothing from now on.
		GameManager._mode = GameMode.oneWayLoop;
		// Returns at once now that the mode is no longer help.
		HideHelpTxt ();
		if (lastHitted) {
			lastHitted.enabled = true;
		}
		BikeControl.Instance._speed = BikeControl.Instance._orgSpeed;
		yield return new WaitForSeconds (1f);
		helpText.text = string.Empty;
		foreach (var _obj in helpAnimations) {
			_obj.SetActive (false);
		}
		helpFinishPopup.SetActive(true);
		TrainsCreator.Instance.trainsCreationEnabled = false;
		BikeControl.Instance.StopBike ();
		BikeControl.Instance._speed = 0;
		GameManager.isPause = true;
		GameManager.gameReady = true;
		// Records that the tutorial has been seen.
		PlayerPrefs.SetInt (GameEnums.helpShowed, 1);
		CancelInvoke ("NextHelp");
		CancelInvoke ("HideHelpTxt");
	}

	public void ReloadScene () {
		GameManager.HelpActive = false;
		GameManager.trainsMovable = true;
		BikeControl.Instance.turningAllowed = true;
		GameManager._mode = GameMode.challenge;
		GameManager.gameReady = false;
		UIHandler.Instance.GoMenu (1);
		UIHandler.StartPageIndex = 1;
	}

	private void ShowAnimation (int i) {

		foreach (var _obj in helpAnimations) {
			_obj.SetActive (false);
		}
		if (i < helpAnimations.Length) {
			helpAnimations [i].SetActive (true);
		}
	}

	public void checkPlayerTurn () {
		if (GameManager._mode != GameMode.help) {
			return;
		}
		// Once the bike passes x = 3.5, trains stop, speed returns to normal and further turning
		// is blocked.
		if (BikeControl.Instance.transform.position.x > 3.5f) {
			GameManager.trainsMovable = false;
			BikeControl.Instance._speed = BikeControl.Instance._orgSpeed;
			BikeControl.Instance.isTurning = false;
			BikeControl.Instance.turningAllowed = false;
			helpText.text = string.Empty;
			foreach (var _obj in helpAnimations) {
				_obj.SetActive (false);
			}
		}
	}

	public void checkJumpAndSlide () {
		if (GameManager._mode != GameMode.help) {
			return;
		}
		lastHitted.enabled = false;
		GameManager.trainsMovable = false;
		BikeControl.Instance._speed = BikeControl.Instance._orgSpeed;
		helpText.text = string.Empty;
		GameManager.HelpActive = true;
		foreach (var _obj in helpAnimations) {
			_obj.SetActive (false);
		}
	}
}
