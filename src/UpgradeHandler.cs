/*
 * Runs the character selection and purchase screen. Awake loads the owned flags from PlayerPrefsX
 * and makes the first character owned. Next and Prev step selectedBike between 0 and totalBikes,
 * slide the camera and refresh the stats and name. Update shows Play or Buy each frame from the
 * shared unlocked array. BuyChar spends StoreManager coins and unlocks through a coroutine that
 * saves the flags, and PlayGame leaves the screen by GameManager._mode.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UpgradeHandler : MonoBehaviour
{
	[SerializeField]
	Button buyBtn, socialBtn;
	[SerializeField]
	GameObject playbtn;
	[SerializeField]
	Text priceTxt, socialTxt;
	/// <summary>
	/// Indexed by selectedBike; only the first totalBikes + 1 entries are reachable because Next
	/// and Prev clamp the index.
	/// </summary>
	int[] prices = new int[] { 100, 5000,10000,15000,20000,25000,30000,40000,50000,55000,60000,70000,80000,85000,90000,90000,95000,100000,100000,100000,100000,100000,100000,100000,100000,100000,100000,100000 };
	[SerializeField]
	GameObject[] socialIcons;

	[SerializeField]
	Button unlockAllBtn;
	[SerializeField]
	Image feature1, feature2, feature3;
	/// <summary>
	/// Static so UnlockAll can rewrite it without an instance; Update, IsAllUnlocked and Unlock all
	/// read this array.
	/// </summary>
	public static bool[] unlocked = null;
	[SerializeField]
	Text bikeName, maxSpeeds, controlsTxt, brakings;

	/// <summary>
	/// Stat tables indexed by selectedBike; the entry at totalBikes is the maximum each bar is
	/// measured against.
	/// </summary>
	float[] speeds = new float[]{ 40, 45, 50, 55, 60, 60, 65,70,75, 80, 85, 85, 85, 85 };
	float[] contorls = new float[] { 55, 60, 60, 65, 70, 75, 80,90,100, 110, 120, 130 };
	float[] frictions = new float[] { 30, 40, 70, 60, 65, 50, 75,60 ,90 , 70, 90, 100, 130 };
	string[] carNames = new string[] { "RACER", "BOLT",  "DEVIL", "BRIMSTONE", "FURIOSA", "BLINK","FIREBRAND", "DRAKE", "BRUNO", "MISTER FANTASTIC", "HIGH FIDELITY", "KANE", "RAMBO", "HANSOLO" };

	public static UpgradeHandler Instance;
	AnimationClip[] idleClips;
	[SerializeField]
	Image blackScreen;
	[SerializeField]
	private Transform upgradeCamera;

	public static int selectedBike;
	[SerializeField]
	Transform[] allChars;

	[SerializeField]
	private Canvas loadingPage;

	[SerializeField]
	Button prevBtn, nxtBtn;
	private void Awake()
	{
		Instance = this;
		// Loads 20 flags, false when nothing is saved, then forces index 0 true and writes the
		// array back.
		unlocked = PlayerPrefsX.GetBoolArray (GameEnums.charactersBought, false, 20);
		unlocked [0] = true;
		PlayerPrefsX.SetBoolArray (GameEnums.charactersBought, unlocked);
        ShareIconsCheck();
		selectedBike = 0;

	}

	void Start()
	{
		FillBikeSpecs ();
		bikeName.text = carNames [selectedBike];

	}

	void FillBikeSpecs()
	{
		// Example: with selectedBike 2 and totalBikes 9 the speed bar fills 50 / 80 = 0.625.
		feature1.fillAmount = speeds [selectedBike] / speeds [totalBikes];
		feature2.fillAmount = contorls [selectedBike] / contorls [totalBikes];
		feature3.fillAmount = frictions [selectedBike] / frictions [totalBikes];


		// Speed text is the table value times three, e.g. 150/240 for index 2.
		maxSpeeds.text = speeds [selectedBike]*3 + "/" + speeds [totalBikes]*3;
		controlsTxt.text = contorls [selectedBike] + "/" + contorls [totalBikes];
		brakings.text = frictions [selectedBike] + "/" + frictions [totalBikes];
	}

	void OnEnable()
	{
		blackScreen.enabled = true;
		blackScreen.color = Color.black;
		// Starts opaque black and fades to clear over half a second after a half-second delay.
		blackScreen.DOFade(0, 0.5f).SetDelay(0.5f);

		Debug.Log ("isUnlocked " + IsAllUnlocked ());

		unlockAllBtn.interactable = !IsAllUnlocked ();

	}


	public void CloseMe()
	{
		// Only fades the overlay back to black; this object stays enabled.
		blackScreen.DOFade (1, 0.5f);
	}
    void ShareIconsCheck()
    {
		for (int a = 0; a < unlocked.Length; a++) {
		}

    }

	public void Next()
	{
		selectedBike++;
		// Clamping keeps the index inside the stat tables and stops Next at index 9.
		selectedBike = Mathf.Clamp (selectedBike,0,totalBikes);


		// Camera slides 15 units left per character, e.g. x = -45 for index 3, over half a second.
		upgradeCamera.transform.DOLocalMove(new Vector3(-15 * selectedBike, 0, -11.5f),0.5f);
		FillBikeSpecs ();
		bikeName.text = carNames [selectedBike];
	}

	public void Prev()
	{
		selectedBike--;
		selectedBike = Mathf.Clamp (selectedBike, 0, totalBikes);

		upgradeCamera.transform.DOLocalMove(new Vector3(-15 * selectedBike, 0, -11.5f),0.5f);
		FillBikeSpecs ();
		bikeName.text = carNames [selectedBike];
	}
	public void PlayGame()
	{
		Debug.LogError ("Play game ");
		// Keeps the loading canvas alive across the scene load so it can stay visible.
		DontDestroyOnLoad (loadingPage.gameObject);
		if (GameManager._mode == GameMode.oneWayLoop) {
			SceneManager.LoadScene ("HighwayMain1");
			loadingPage.enabled = true;
		
		} else if (GameManager._mode == GameMode.twoWayLoop) {
			SceneManager.LoadScene ("HighwayMain1");
			loadingPage.enabled = true;
		} else if (GameManager._mode == GameMode.challenge) {
			ChallengesHandler.Instance.StartChallenge ();
			loadingPage.enabled = true;
		} else if (GameManager._mode == GameMode.multiplay) {
			// Multiplayer loads no scene here: it shows UI page 7 and runs UIHandler's multiplayer
			// coroutine, leaving the loading page off.
			UIHandler.Instance.ShowPage (7, 0f);
			UIHandler.Instance.StartCoroutine (UIHandler.Instance.StartMultiplayer ());
		} else {
			SceneManager.LoadScene ("HighwayMain1");
			loadingPage.enabled = true;
		}
		UIHandler.StartPageIndex = 0;

	}
	public void BuyChar()
	{
		Debug.Log ("Current char " + selectedBike);
		// Buys only when the balance covers the price, e.g. at least 5000 coins for index 1.
		if (StoreManager.GetCoins () >= prices [selectedBike]) {
			StoreManager.DeductCoins (prices [selectedBike]);
			StartCoroutine (Unlock (selectedBike,0f));
		} else {
			Debug.Log ("Not enough coins");
			if (AdManager.instance) {
				// On a shortfall nothing is unlocked; the request goes to AdManager when an
				// instance exists.
				AdManager.instance.BuyItem (1, true ,gameObject);
			}
		}

	}
	/// <summary>
	/// Sets the flag and saves the whole array after the yield, so the unlock lands later than
	/// BuyChar's return even with delay 0.
	/// </summary>
	IEnumerator Unlock(int i,float delay)
	{
		yield return new WaitForSeconds (delay);
		unlocked [i] = true;
		PlayerPrefsX.SetBoolArray (GameEnums.charactersBought, unlocked);
        ShareIconsCheck();

	}

	/// <summary>
	/// Static: reloads the saved flags, sets every one true and saves, then refreshes the
	/// unlock-all button if a screen instance exists.
	/// </summary>
	public static void UnlockAll()
	{
		unlocked = PlayerPrefsX.GetBoolArray (GameEnums.charactersBought, false, 20);
		for (int a = 0; a < unlocked.Length; a++) {
			unlocked [a] = true;
			PlayerPrefsX.SetBoolArray (GameEnums.charactersBought, unlocked);
		}
		if(Instance)
			Instance.unlockAllBtn.interactable = !Instance.IsAllUnlocked();
	}
	public bool IsAllUnlocked()
	{
		// An empty array yields true, since only a false entry clears the flag.
		bool value = true;
		for (int a = 0; a < unlocked.Length; a++) {
			if (!unlocked [a]) {
				value = false;
			}
		}
		return value;
	}
	/// <summary>
	/// Highest selectable index and the index of each stat table's reference maximum.
	/// </summary>
	int totalBikes = 9;
	void Update()
	{
		// Owned characters show Play and others show Buy with their price; the social button stays
		// hidden either way.
		if (unlocked [selectedBike]) {
			playbtn.SetActive (true);
			buyBtn.gameObject.SetActive (false);
			socialBtn.gameObject.SetActive (false);
		} else {
			buyBtn.gameObject.SetActive (true);
			playbtn.SetActive (false);
			socialBtn.gameObject.SetActive (false);
			priceTxt.text = prices [selectedBike].ToString ();
		}

		// Prev and Next are disabled at the two ends of the clamped range.
		if (selectedBike <= 0) {
			prevBtn.interactable = false;
		} else {
			prevBtn.interactable = true;
		}

		if (selectedBike >= totalBikes) {
			nxtBtn.interactable = false;
		} else {
			nxtBtn.interactable = true;
		}
			

	}
}
