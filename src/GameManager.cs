/*
 * Runs one race scene: Awake picks a start path from the static game mode: a countdown, a short
 * help countdown, or a multiplayer setup with a random finish distance. The game stays paused
 * until that countdown clears isPause. Each unpaused frame, Update eases the curve vector on every
 * gathered material and turns the player's z position into distance. In multiplayer it also
 * decides the winner and moves the two map markers. Static fields such as isPause, gameReady,
 * _mode and coinsCollected are shared with other scripts, which reach the rest through Instance,
 * so Awake must run before they call in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class GameManager : MonoBehaviour {
	[SerializeField]private Transform _player;
	[SerializeField]private Transform _oppPlayer;

	[SerializeField]private Transform _map;
	//game status
	public static bool isPause;
	public static bool trainsMovable = true;
	public static bool gameReady;
	public static int Score;
	public int distance;
	public int trainsCrossed = 0;
	public int slides = 0;


	public int targetStopsCollected = 0;
	public int totalTargetsCollected = 0;
	public int overtakes = 0;

	public int trafficDestroyed = 1;
    public static int distanceIndex = 1;
    int bonusDistance=0;
    int oppDistance;
    /// <summary>
    /// Race lengths for multiplayer; Awake picks one at random through distanceIndex, and a bike
    /// wins once its distance reaches the chosen value plus 20.
    /// </summary>
    int[] targetDistances = new int[]{1500,2500,4000};

    public Difficulty _difficutlyLevel = Difficulty.medium;

    public static GameManager Instance;

	public static WorldMode _worldMode;
	public static bool HelpActive = false;
	[SerializeField]
	public ParticleSystem collectEffect;
	[SerializeField] public ParticleSystem fuelEffect;
	[SerializeField]public ParticleSystem boosterEffect;
	[SerializeField]public ParticleSystem blastEffect;
	[SerializeField]public ParticleSystem powerupEffect;
	[SerializeField]public ParticleSystem celebrationEffect;

	[SerializeField]
	Light _light;

	//help
	[SerializeField]public GameObject helpUI;


	public static GameMode _mode = GameMode.multiplay;
	[SerializeField]public BikeControl _bikeControl;
	[SerializeField]Text _countDownTxt;
	[SerializeField]Text resetTxt;
	[SerializeField]Image _countdownBg;
	bool changeToNight = false;
	bool changeToDay = false;
	bool changeTheme = false;
	int randomTheme = 0;

	List<Material> allMaterials;
	public Material sampleMat;
	MeshRenderer[] allRenderers;
	[SerializeField]GameObject allSets;
	[SerializeField]Material[] otherMaterials;

	[SerializeField] Material[] roadThemeObjs;
	[SerializeField] Material[] subwayObjs;
	[SerializeField] Material[] waterThemeObjs;
	
	[SerializeField] Color nightColor;
	[SerializeField] Color[] themeColors;
	[SerializeField] RectTransform _point1;
	[SerializeField] RectTransform _point2;

	[SerializeField] Slider _tiltSlider;
	[SerializeField] Text _tiltMultipleTxt;

	/// <summary>
	/// Tilt factor per bike, indexed by UpgradeHandler.selectedBike: 11 steps from 4 to 5, so the
	/// index must be 0 to 10.
	/// </summary>
	float[] tiltMultiples = new float[]{
		4,
		4.1f,
		4.2f,
		4.3f,
		4.4f,
		4.5f,
		4.6f,
		4.7f,
		4.8f,
		4.9f,
		5
	};
	public float tiltMultiple;

	/// <summary>
	/// Curve vector currently sent to the materials; it eases toward targetVector on each unpaused
	/// frame.
	/// </summary>
	Vector4 curveVal = new Vector4(0,0,0,0);
	public Vector4 targetVector = new Vector4(0, 0, 0, 0);
	public float fuelLevel = 100;
	public static int coinsCollected;

	[SerializeField]Toggle tiltSwitch;
	[SerializeField]Toggle controlSwitch;

	[SerializeField]Dropdown _inputOptions;
	[SerializeField]GameObject right;
	[SerializeField]GameObject left;

	private void Awake () {
		Application.targetFrameRate = 60;
		Instance = this;
		// Starting paused means Update does nothing until a countdown coroutine clears this flag.
		isPause = true;

		
		helpUI.gameObject.SetActive (false);

		_countDownTxt.text = string.Empty;
		if (_mode == GameMode.challenge) {
			// Challenge mode takes its day or night world from the current challenge, which
			// countDown then reads to set the lighting.
			_worldMode = ChallengesHandler.Instance._challanges [ChallengesHandler.currentChallenge]._challengeWorldMode;
			StartCoroutine (countDown ());
		} else if (_mode == GameMode.oneWayLoop || _mode == GameMode.twoWayLoop) {
			
			StartCoroutine (countDown ());
		} else if (_mode == GameMode.help) {
			StartCoroutine (countDownSmall ());
			helpUI.gameObject.SetActive (true);
			HelpActive = true;
			_bikeControl.turningAllowed = false;
		} else if (_mode == GameMode.multiplay) {
			StartCoroutine (countDown ());
			Camera.main.transform.position += Vector3.right*1.8f;
			// Random.Range with int bounds excludes the upper bound, so the index is 0, 1 or 2;
			// for example, 1 puts the finish marker at z = 2500.
			distanceIndex = Random.Range (0, targetDistances.Length);
			GameObject _go = Instantiate (ChallengesHandler.Instance.finishPoint);
			_go.transform.localPosition = Vector3.forward * targetDistances [distanceIndex];
			_go.transform.position += Vector3.up*0.8f;
		}
		// The opponent and the progress map are active only in multiplayer.
		_oppPlayer.gameObject.SetActive( _mode==GameMode.multiplay);
		_map.gameObject.SetActive( _mode==GameMode.multiplay);

		// Read in every mode, so currentChallenge must index a valid challenge even outside
		// challenge mode.
		_difficutlyLevel = ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge]._difficulty;
		FillCollectableData ();
		trainsMovable = true;
		SetInputType ();
		gameReady = false;
		SetTiltMultiple ();
		resetTxt.gameObject.SetActive (false);
	}

	void SetTiltMultiple(){
		// Indexing throws if selectedBike lies outside 0..10, the bounds of tiltMultiples.
		tiltMultiple = tiltMultiples [UpgradeHandler.selectedBike];
	}

	void FillCollectableData (){
		// Clear empties the old list objects for anyone still holding them before fresh lists
		// replace them.
		ChallengesHandler.Instance.currentCollectables.Clear ();
		ChallengesHandler.Instance.currentCollectableCounts.Clear ();

		ChallengesHandler.Instance.currentCollectables = new List<int> ();
		ChallengesHandler.Instance.currentCollectableCounts = new List<int> ();
	}

	/// <summary>
	/// Full start sequence: sets lighting for _worldMode, shows 3, 2 and 1 a second apart, then GO,
	/// and unpauses 0.5 s later, 3.5 s after the start.
	/// </summary>
	IEnumerator countDown () {
		Debug.Log ("_worldMode" + _worldMode);
		if (_worldMode == WorldMode.night) {
			SetNightMode ();
		} else {
			SetDayMode ();
		}

		if (_mode == GameMode.challenge) {
			// In challenge mode only the background shows; the digits stay hidden.
			_countDownTxt.enabled = false;
		}
		_countdownBg.enabled = true;
		_countDownTxt.text = 3.ToString ();
		// From() tweens the digit from zero scale up to its current scale, so each number pops in.
		_countDownTxt.transform.DOScale (Vector3.zero, 0.7f).From ();
		yield return new WaitForSeconds (1f);
		_countDownTxt.text = 2.ToString ();
		_countDownTxt.transform.DOScale (Vector3.zero, 0.7f).From ();
		yield return new WaitForSeconds (1f);
		_countDownTxt.text = 1.ToString ();
		_countDownTxt.transform.DOScale (Vector3.zero, 0.7f).From ();
		yield return new WaitForSeconds (1f);
		_countDownTxt.text = "GO";
		_countDownTxt.transform.DOScale (Vector3.one * 2, 0.7f);
		_countDownTxt.DOFade (0, 0.7f);

		yield return new WaitForSeconds (0.5f);
		// Unpausing here is what lets Update start counting distance.
		isPause = false;
		gameReady = true;
		_countDownTxt.text = string.Empty;
		_countdownBg.enabled = false;
		if (_mode == GameMode.challenge) {
			ChallengesUi.Instance.InitChallengesUi ();
		}

	}

	/// <summary>
	/// Help-mode start: day lighting and an unpause after two seconds, with no numbers shown.
	/// </summary>
	IEnumerator countDownSmall () {
		SetDayMode ();
		yield return new WaitForSeconds (1f);
		_countDownTxt.transform.DOScale (Vector3.zero, 0.7f).From ();
		yield return new WaitForSeconds (1f);
		isPause = false;
		_countDownTxt.text = string.Empty;
	}

	//World theme modification
	public void ChangeTheme()
	{
		randomTheme = Random.Range(0, themeColors.Length);
	}

	public void SetNightMode()
	{
		changeToNight = true;
		randomTheme = 1;
		RenderSettings.ambientIntensity = 0.7f;
		_bikeControl.SwitchOnLight(true);
		// themeColors needs at least two entries: index 1 serves night and index 0 serves day,
		// applied alike to skybox tint, fog and the main light.
		RenderSettings.skybox.SetColor("_Tint", themeColors[1]);
		RenderSettings.fogColor = themeColors[1];
		_light.color = themeColors[1];
	}

	public void SetDayMode()
	{
		changeToNight = false;
		changeToDay = true;
		RenderSettings.ambientIntensity = 1;
		_bikeControl.SwitchOnLight(false);
		RenderSettings.skybox.SetColor("_Tint", themeColors[0]);
		RenderSettings.fogColor = themeColors[0];
		_light.color = themeColors[0];
	}

	void Start()
	{
		// Renderer.materials returns per-renderer instances, so the curve vector set later reaches
		// these copies, gathered once here from every renderer under allSets.
		allRenderers = allSets.GetComponentsInChildren<MeshRenderer>();
		allMaterials = new List<Material>();
		for (int i = 0; i < allRenderers.Length; i++)
		{
			for (int j = 0; j < allRenderers[i].materials.Length; j++)
			{
				allMaterials.Add(allRenderers[i].materials[j]);
			}
		}

		//set current theme
		TrackCreator.Instance.SetCurrentTheme ();

		// Needs at least one renderer with a material under allSets, or this index fails.
		sampleMat = allMaterials[0];

		// Without lerp the curve snaps straight to this start value instead of easing in.
		targetVector = new Vector4 (3,0,0,0);
		ChangeWorldCurve(false);



		coinsCollected = 0;

		// Refreshes the score display once a second after a one-second delay; it is driven by
		// time, not by isPause.
		InvokeRepeating ("PlayerDistanceCalc", 1f, 1f);
		UIHandler.Instance.ShowIGChallengeUI (_mode == GameMode.challenge);
		if (_mode == GameMode.multiplay) {
			UIHandler.Instance.pauseButton.interactable = false;
		}
		UIHandler.Instance.pauseButton.gameObject.SetActive (_mode != GameMode.help);
		// Removes the loading canvas object if one exists in the scene.
		if (GameObject.Find ("CanvasLoading")) {
			Destroy (GameObject.Find ("CanvasLoading").gameObject);
		}
	}

	public void CollectEffect(){
		collectEffect.Emit (100);
	}

	public void PowerEffect(){
		powerupEffect.Play ();
	}

	public void FuelEffect(){
		fuelEffect.Play ();
	}

	void PlayerDistanceCalc () {
		UIHandler.Instance.ShowScoreIngame(distance + string.Empty);
	}

	public void ChangeWorldCurve (bool needLerp)
	{
		// With lerp, each call closes a deltaTime fraction of the remaining gap: at 60 fps, going
		// from 0 toward 3, the first step gives about 0.05.
		curveVal = needLerp ? Vector4.Lerp (curveVal, targetVector, Time.deltaTime) : targetVector;
		foreach (Material mat in allMaterials) {
			mat.SetVector ("_QOffset", curveVal);
		}
	}

	void Update () {
		if (isPause) {
			return;
		}
		ChangeWorldCurve (true);
		// Distance is the rounded forward z plus bonusDistance.
		distance = Mathf.RoundToInt(_player.transform.position.z)+bonusDistance;
		if (_mode == GameMode.multiplay) {
			oppDistance = Mathf.RoundToInt (_oppPlayer.transform.position.z) + bonusDistance;
			// The finish lies 20 past the target, so with 1500 the player wins at 1520; setting
			// isPause stops Update from checking again next frame.
			if (distance >= targetDistances [distanceIndex] + 20) {
				isPause = true;
				gameReady = false;
				UIHandler.Instance.ShowPage(5, 1);
				// A win sets the coin reward to a flat 500 before the scores are shown.
				coinsCollected = 500;
				UIHandler.Instance.ShowScores ();

				UIHandler.Instance.myName_results.text = PlayerPrefs.GetString (GameEnums.ProfileName) + " WON";
				UIHandler.Instance.oppName_results.text = UIHandler.multiplayerNames[UIHandler._randOppName];
				UIHandler.Instance.textfields [7].text = "YOU WON";
				UIHandler.Instance.textfields [6].text = "Distance: " + distance + " Meters";

				// The win count persists in PlayerPrefs across sessions.
				PlayerPrefs.SetInt (GameEnums.MultiplayWins, PlayerPrefs.GetInt (GameEnums.MultiplayWins) + 1);
			}
			// Both checks run in the same frame, so if both bikes cross together the opponent's
			// texts are written last.
			if (oppDistance >= targetDistances [distanceIndex] + 20) {
				isPause = true;
				gameReady = false;
				UIHandler.Instance.ShowPage(5, 1);
				UIHandler.Instance.ShowScores ();


				UIHandler.Instance.oppName_results.text = UIHandler.multiplayerNames[UIHandler._randOppName] + " WON";
				UIHandler.Instance.myName_results.text = PlayerPrefs.GetString (GameEnums.ProfileName);
				UIHandler.Instance.textfields [6].text = "Distance: " + distance + " Meters";
			}

			Vector3 point1Pos = _point1.localPosition;
			Vector3 point2Pos = _point2.localPosition;
			// Maps 0..target onto -300..300 with integer math: 1250 of 2500 gives 600*1250/2500 -
			// 300 = 0, and past the target the marker goes beyond 300.
			point1Pos.x = 600 * distance / targetDistances [distanceIndex] - 300;
			point2Pos.x = 600 * oppDistance / targetDistances [distanceIndex] - 300;
			_point1.localPosition = point1Pos;
			_point2.localPosition = point2Pos;
			// Trains follow whichever bike is further ahead; on a tie the opponent is chosen.
			if (_player.transform.position.z > _oppPlayer.transform.position.z) {
				TrackCreator.Instance.bike = _player.transform;
				TrainsCreator.Instance._player = _player.transform;
			} else {
				TrainsCreator.Instance._player = _oppPlayer.transform;
			}
		}

	}

	public void AddFuel (int val, int _index) {

		fuelLevel += val;
		// The clamp keeps fuel within 0..100, so 90 plus 25 stays at 100.
		fuelLevel = Mathf.Clamp(fuelLevel, 0, 100);
		FuelEffect ();
		totalTargetsCollected += 1;
		UIHandler.Instance.AddCollectable (_index);
	}

	/// <summary>
	/// Multiplayer needs the failing bike passed in: it is stopped and reset after four seconds
	/// without pausing the race. Other modes pause, show the message and stop the main bike
	/// regardless of the argument.
	/// </summary>
	public void Fail (BikeControl _bike=null,string str= "TRY AGAIN") {
		if (_mode == GameMode.multiplay) {
			_bike.StopBike ();
			StartCoroutine (MultiPlayerReset (_bike));
			return;
		}
		isPause = true;
		UIHandler.Instance.ShowFail (str);
		Instance._bikeControl.StopBike ();
	}

	IEnumerator MultiPlayerReset (BikeControl _object) {
		Debug.LogError ("MultiPlayerReset" + _object.name);
		// Only the bike named Runner_Main shows the reset notice, but the text is cleared after
		// the wait for either bike.
		if (_object.name == "Runner_Main") {
			resetTxt.text = "PLAYER RESETTING";
			resetTxt.gameObject.SetActive (true);
		}

		yield return new WaitForSeconds (4);
		_object.ResetBike ();
		resetTxt.text = string.Empty;
		resetTxt.gameObject.SetActive (false);
	}

	public void AddCoin () {
		// The X2 flag on the main bike doubles each coin.
		if(!_bikeControl.X2on)
		coinsCollected++;
		else
			coinsCollected+=2;
		UIHandler.Instance.AddCoin ();
		FuelEffect ();
	}

	//ingame buttons
	public static void Contiue () {
		
		UIHandler.Instance.ShowPage (0);
		// Fuel is checked before the refill below, so the bike is reset only when some fuel
		// remained.
		if (Instance.fuelLevel > 0)
		{
			Instance._bikeControl.ResetBike ();
		}		
		isPause = false;
		Instance.fuelLevel = 100;
		if (_mode == GameMode.challenge) {
			// Challenge mode restarts its timer with 16 on continue.
			ChallengesUi.Instance.InitTimer (16);
		}
	}

	public void ChallengeBegin () {
		isPause = false;
		UIHandler.Instance.ShowIGChallengeUI (false, true);
	}

	public void PlayerVictory () {
		// Stops trains and camera following, keeps the bike moving at 30 and lifts the camera by 2
		// for the celebration.
		trainsMovable = false;
		TrainsCreator.Instance.trainsCreationEnabled = false;
		PlayerAnimationHandler.Instance.VictoryAnim ();
		SmoothFollow.Instance.target = null;
		gameReady = false;
		_bikeControl._speed = 30;
		Camera.main.transform.position = Camera.main.transform.position + Vector3.up*2;
		_bikeControl.ShowBody ();
		celebrationEffect.Play ();
	}

	//ADS
	public void WatchVideoClick ()
	{
		// Coins are granted only when the callback reports true.
		AdManager.instance.ShowRewardVideoWithCallback((bool result) =>{
			if(result)
			{				
				StoreManager.AddCoins(500,true);
			}
		});
	}

	//UTILITIES
	public int GetDiffultIndex{
		get{
			switch (_difficutlyLevel) {
			case Difficulty.easy:
				return 0;
			case Difficulty.medium:
				return 1;
			case Difficulty.hard:
				return 2;
			case Difficulty.extremeHard:
				return 3;
			// Unknown values fall back to 1, the same index as medium.
			default:
				return 1;
			}
		}
	}

	public void ChangeInputType () {
		
		Debug.Log ("Value " + _inputOptions.value);
		// The choice is stored first because SetInputType reads it back from PlayerPrefs.
		PlayerPrefs.SetInt (GameEnums.InputFiledCount, _inputOptions.value);
		SetInputType ();
	}

	public void ChangeQualityType (Dropdown _drd) {
		// Dropdown index 0 selects quality level 0; any other index selects 6.
		if(_drd.value==0){
			QualitySettings.SetQualityLevel (0);
			Debug.Log("shadows "+QualitySettings.GetQualityLevel());
		}
		else{
			QualitySettings.SetQualityLevel (6);
			Debug.Log("no shadows "+QualitySettings.GetQualityLevel());
		}
	}

	void SetInputType () {
		// A stored 0 hides the left and right buttons and 1 shows them; other values leave them as
		// they are. The stored value is then copied back into the dropdown.
		if (PlayerPrefs.GetInt (GameEnums.InputFiledCount) == 0) {
			right.gameObject.SetActive (false);
			left.gameObject.SetActive (false);
		} else if (PlayerPrefs.GetInt (GameEnums.InputFiledCount) == 1) {
			right.gameObject.SetActive (true);
			left.gameObject.SetActive (true);
		}

		_inputOptions.value = PlayerPrefs.GetInt(GameEnums.InputFiledCount);
	}

	public void SwitchFog (Toggle _state) {
		RenderSettings.fog = _state.isOn;
	}
}
