/*
 * Draws challenge progress in the game scene. For distance challenges, InitChallengesUi lays
 * checkpoint markers on a 600-unit track from x -300 to 300 and starts the countdown; it must run
 * before Update's countdown values mean anything. Update moves the player marker by bike z and
 * counts down; at zero it saves the bike position and calls GameManager.Fail. AddTime lengthens
 * the countdown. For coin and overtake challenges, ChallengesHandler calls the progress methods
 * each second, and they reuse the timer text to show how many remain, clamped to 0 to 1000.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class ChallengesUi : MonoBehaviour {

	public static ChallengesUi Instance;
	[SerializeField]
	ChallengesHandler _challengesHandler;
	[SerializeField]
	Transform _stopPointParent;
	[SerializeField]
	RectTransform playerPoint,stopPoint;

	public int distance;
	int bonusDistance;

	[SerializeField]
	Text _timer;

	TimeSpan timeDuration, timeSpend, timeRemaining;
	DateTime initTime;
	// Use this for initialization
	private void Awake()
	{
		Instance = this;
	}
	void Start () {
		
		
	}
	public void InitChallengesUi()
	{
		if (_challengesHandler._challanges[ChallengesHandler.currentChallenge].taregetDistance <= 0)
			return;
		for (int i = 0; i < _challengesHandler._challanges[ChallengesHandler.currentChallenge]._targets.targetDistances.Length; i++)
		{
			var point = Instantiate(stopPoint.gameObject);
			point.transform.SetParent(_stopPointParent);
			point.transform.localScale = Vector3.one;
			// Anchors at the left middle, so the local x offsets below run along the track.
			point.GetComponent<RectTransform>().anchorMax = new Vector2(0, 0.5f);
			point.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0.5f);
			point.transform.localPosition = new Vector3(-300f, 10, 0);
			// Maps a checkpoint to x = -300 + 600 * d / target in integer arithmetic: d 333 of a
			// 1000 target gives 199800 / 1000 = 199, so x is -101.
			point.transform.localPosition += Vector3.right * (600 * _challengesHandler._challanges[ChallengesHandler.currentChallenge]._targets.targetDistances[i] / _challengesHandler._challanges[ChallengesHandler.currentChallenge].taregetDistance);
		}
		// The countdown starts from duration entry currentTarget plus a 10 second margin, measured
		// from now.
		timeDuration = new TimeSpan(0, 0, ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge]._targets.targetDurations[ChallengesHandler.Instance.currentTarget]);
		timeDuration = timeDuration.Add(TimeSpan.FromSeconds(10));
		initTime = DateTime.Now;
	}
	public void InitTimer(int val)
	{
		timeDuration = new TimeSpan(0, 0, val);
		timeDuration = timeDuration.Add(TimeSpan.FromSeconds(10));
		initTime = DateTime.Now;
	}
	// Update is called once per frame
	void Update () {
		if (GameManager.isPause)
			return;
		if (_challengesHandler._challanges[ChallengesHandler.currentChallenge].taregetDistance <= 0)
			return;
		if (GameManager._mode == GameMode.challenge)
		{
			distance = Mathf.RoundToInt(GameManager.Instance._bikeControl.transform.position.z) + bonusDistance;
			Vector3 _temp = playerPoint.localPosition;
			// Same mapping for the player and not clamped: 1200 m on a 1000 m target gives x 420.
			_temp.x = 600 * distance / _challengesHandler._challanges[ChallengesHandler.currentChallenge].taregetDistance - 300;
			playerPoint.localPosition = _temp;

			// Elapsed time comes from wall-clock DateTime.Now, not frame time.
			timeSpend = DateTime.Now - initTime;
			timeRemaining = timeDuration - timeSpend;
			// Minutes and seconds are not zero-padded, so 65 seconds shows 1:5.
			_timer.text = timeRemaining.Minutes + ":" + timeRemaining.Seconds;
			if(timeRemaining.TotalSeconds <= 0)
			{
				BikeControl.Instance.SaveLastPosition();
				GameManager.Instance.Fail(transform.GetComponent<BikeControl>(), "TRY AGAIN");
			}
		}
	}

	public void CoinsCollectionProgress()
	{
		int _Coins = _challengesHandler._challanges[ChallengesHandler.currentChallenge].targetCoins - GameManager.coinsCollected;
		_Coins = Mathf.Clamp(_Coins, 0, 1000);
		_timer.text = "Collect " +_Coins+ "X Cash";
	}
	public void VehiclesOvertakenProgress()
	{
		int _Vehicles = _challengesHandler._challanges[ChallengesHandler.currentChallenge].targetTrafficCross- GameManager.Instance.overtakes;
		_Vehicles = Mathf.Clamp(_Vehicles, 0, 1000);
		_timer.text = "Overtake " + _Vehicles + "X Vehicles";
	}

	public double TimePending()
	{
		return timeRemaining.TotalSeconds;
	}
	/// <summary>
	/// Extends the total duration without moving initTime, so remaining time grows by _val: 40 s
	/// total plus 30 gives 70, and 10 s left becomes 40.
	/// </summary>
	public void AddTime(int _val)
	{
		Debug.Log("timeDuration" + timeDuration.Seconds + " adding time "+_val);
		TimeSpan tsp = TimeSpan.FromSeconds(timeDuration.TotalSeconds +_val);
		Debug.Log("AddTime tsp " + tsp+" timeRemaining "+ timeRemaining.TotalSeconds);
		Debug.Log("timeSpend "+timeSpend);
		timeDuration = tsp;
	}
}
