/*
 * Drives the game's screens and HUD from one scene-level singleton. ShowPage swaps among the pages
 * array through a coroutine, and for each page index it picks background music and ad actions
 * depending on whether a HighwayMain scene is active. A failed run goes through Fail, which shows
 * a continue page and starts a countdown that Update polls; continuing in time calls ContinueGame,
 * otherwise the retry page shows the scores and saves the best distance. Static fields such as
 * StartPageIndex, totalFails and the chosen opponent carry state across scene loads, so GoMenu and
 * Retry set StartPageIndex before loading Menu, and Start reads it there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class UIHandler : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at the UIHandler of the scene loaded most recently; other methods
    /// here call through it as well as through this.
    /// </summary>
    public static UIHandler Instance;
    [SerializeField] public GameObject ingameObj;
    [SerializeField] public GameObject helpIngame;
    [SerializeField] public GameObject challengeGameObj;
    public Text levelTxt;
    [SerializeField] public GameObject[] giftButtons;
    [SerializeField] public GameObject[] giftButtonsChMode;
    [SerializeField] public Button challengeBtn;
    [SerializeField] public Button avatarBtn;
    [SerializeField] public Button pauseButton;
    [SerializeField] SoundManager _soundManager;
    [SerializeField] public Image fuelLevelImg;

    [Space]
    [Header("Menu Related")]
    [SerializeField] GameObject menuSet;
    [SerializeField] Canvas loadingPage;
    [SerializeField] Text _ingameSpeed;
    /// <summary>
    /// Static, so it keeps its value when scenes reload.
    /// </summary>
    public static int _giftIndex = 0;
    /// <summary>
    /// Static, so it survives the load of the Menu scene; GoMenu and Retry write it just before
    /// loading, and Start shows that page.
    /// </summary>
    [SerializeField] public static int StartPageIndex = 0;
    [SerializeField] Button testVideoButton;
    [SerializeField] GameObject[] pages;
    [SerializeField] public Text[] textfields;

    /// <summary>
    /// Counts retry pages shown (ShowRetryPage adds one). It is static, so the count spans every
    /// run in the session, and the fail and result pages pass it to AdManager to choose rating,
    /// sharing or fail actions.
    /// </summary>
    static public int totalFails = 0;
    public static int totalRetrys = 0;

    [SerializeField] Image myPic_results;
    [SerializeField] Image oppPic_results;

    [SerializeField] public Text mywins;
    [SerializeField] public Text oppWins;

    [SerializeField] public Text myName_results;
    [SerializeField] public Text oppName_results;

    [SerializeField] public Text opponentCash;
    [SerializeField] public Text myCash;

    [SerializeField] GameObject playerResettingAlert;
    [SerializeField] UpgradeHandler _upgrade;
    [SerializeField] Image failtimer;
    [SerializeField] Text timerTxt;
    /// <summary>
    /// Continues used by the current UIHandler; Fail offers the continue page only while this is
    /// below 3. ContinueGame increments it, so a run can be continued three times and the fourth
    /// fail goes straight to the retry page.
    /// </summary>
    public int totalContinues;
    public GameObject failEffect;
    bool startTimer;
    [SerializeField] Button continueBtn;
    [SerializeField] public Image magnetProgress;
    [SerializeField] public Image x2Progress;
    [SerializeField] Text _retryText;
    [SerializeField] GameObject unlockBikesBtn;
    [SerializeField] GameObject unlockChallengesBtn;
    public static GameManager _Manager;
    [SerializeField] GameObject sounOn;
    [SerializeField] GameObject soundOff;
    [SerializeField] Text failTxt;
    [SerializeField] Text coinTxt;
    [SerializeField] GameObject coinPos;
    [SerializeField] GameObject _coinRef;
    [SerializeField] GameObject _collectableRef;
    [SerializeField] GameObject ingameCoinStatus;
    [SerializeField] GameObject igCollectStatus;
    [SerializeField] GameObject upgradeSet;
    [SerializeField] GameObject upgradeButtons;
    [SerializeField] GameObject igChallengeUI;
    [SerializeField] GameObject igTargStatusUI;
    [SerializeField] GameObject challengeMap;
    [SerializeField] Transform[] _targetImages;
    [SerializeField] Transform[] _ingameTargetImages;
    public static int skinIndex = 0;
    [SerializeField] Sprite[] collectableSprites;
    [SerializeField] Sprite[] targetVehicleSprites;
    [SerializeField] Sprite _sliderSprite;
    [SerializeField] Transform _tick;
    [SerializeField] Transform opponentList;
    [SerializeField] Text _OppName;
    [SerializeField] Text _playerName;
    [SerializeField] Sprite[] allPics;
    [SerializeField] Image _playerPic;
    [SerializeField] Image _oppPic;
    /// <summary>
    /// Index into allPics chosen by StartMultiplayer, kept static so the result page in the next
    /// scene can show the same opponent picture.
    /// </summary>
    public static int _randOppPic;
    /// <summary>
    /// Index into multiplayerNames chosen by StartMultiplayer.
    /// </summary>
    public static int _randOppName;
    [SerializeField] GameObject vsImg;
    [SerializeField] Animator animationTxt;
    [SerializeField] Animator animationTxt2;
    [SerializeField] Animator timeUpTxtAnimation;
    /// <summary>
    /// Pool of opponent display names. StartMultiplayer picks an index with Random.Range(0,
    /// Length), whose int upper bound is exclusive, so any entry, the first included, can be
    /// chosen.
    /// </summary>
    public static string[] multiplayerNames = {"YourName", "Elyse","Emmy","Evan201","Finley","Gabrielle","Giovani","Guillermo","Henry87","Isabela","Jacoby","Jamie","228Jay","Jeffery","9Joaquin","Julianna","Kaia","Kane45","Katelyn","Kellen","Kian216","Konnor","Laila","Laylah","Leona","Lilliana","Lorenzo","Mabel","Magnolia","Marcel","Marlon","Maximilian66","Messiah57","Mina","Mustafa","Nelson","Nora","Paisley","Phoenix249","Ramon","Reid159","Rory","171Ryker","Santino","Serenity","129Skyler","Sutton","Tessa","Trent","Valentino","69Walker","Xavier270","Zavier","Aaron156","Achilles","Addisyn","Adonis","Aiden39","Alannah","Aleena","Alexandria","Aliana","Amani","Anakin","Annabelle","Arianna","147Ashton","Beckett","Bodhi252","Breanna","Brodie","Cain","Cara","Cataleya","Charlie","Coen","Courtney","Damien90","Davion","Devin111","Dustin270","24Elias","87Emanuel","Emory","Evangeline","Finn","Gael","Giovanna","204Gunnar","81Harrison","Hezekiah","Isabella","Jacqueline","120Jayce","Jeffrey198","Jocelyn","Jorge3","Julie","144Kaiden","Kannon","Katelynn","Kelly","Kiara","Kora","Lailah","Layne","Leonard","Lillianna","Louie","Maci","Magnus","Marcelo","Marquis","Maximiliano234","Mia","Mira","Mya","Nevaeh","Norah","Paola","Phoenix","Randy","15RelatedPost","River60","Rosa","Rylan51","Santos","39Sergio","Skyler12","Aspect25","Kraken18","Bender9","Lynch3","BigPapa4","MadDog9","Bowser6","ODoyle3","Bruise777","Psycho999","Cannon215","Ranger15","Clink6","Ratchet7","Cobra8","Reaper5","Colt33","Rigs213","Crank21","Ripley20","Creep29","12Roadkill","25Daemon","18Ronin","9Decay","3Rubble","4Diablo","9Sasquatch","6Doom","3Scar","777Dracula","999Shiver","215Dragon","15Skinner","6Fender","7SkullCrusher","8Fester","5Slasher","33Fisheye","213Steelshot","21Flack","20Surge","29Gargoyle","Sythe12","Grave25","Trip18","Gunner9","Trooper3","Hash4","Tweek9","Hashtag6","Vein3","Indominus777","Void999","Ironclad215","Wardon15","Killer6","Wraith7","Knuckles8","Zero5","32Peoht","Doom777","Steel1","Kevlar3","Lightning6","Tito9","Bullet-Proof8","Fire-Bred2","Titanium777","Hurricane999","Ironsides333","Iron-Cut264","Tempest12","IronHeart45","SteelForge68","Pursuit18","SteelFoil87","Loch16","Golem97","Wendigo45","Rex12","Hydra18","Behemoth18","1Balrog","3Manticore","6Gorgon","9Basilisk","8Minotaur","2Leviathan","777Cerberus","999Mothman","333Sylla","264Charybdis","12Orthros","45Baal","68Cyclops","18Satyr","87Azrael","16V","97Atilla","45Darko","12Terminator","18Conqueror","18MadMax","Siddhartha","Suleiman","Thor","Napoleon","Maximus","Khan","Geronimo","Leon","Leonidas","Dutch","Cyrus","Hannibal","Dux","Mr.Blonde","Agrippa","JesseJames","Matrix1","Wracker3","Annihilator6","Finisher9","Wrecker8","Destroyer2","Overtaker777","Clencher999","Stabber333","Saboteur264","Masher12","Hitter45","Rebel68","Crusher18","Obliterator87","Eliminator16","Slammer97","Exterminator45","Hell-Raiser12","Thrasher18","Ruiner18","Mutant","Amazon1","Majesty3","Anomoly6","Malice9","Banshee12","Mannequin15","Belladonna18","Minx21","Beretta23","Mirage22","BlackBeauty1","Nightmare3","Calypso6","Nova9","Carbon12","Pumps15","Cascade18","Raven21","Colada23","Resin22","Cosma1","Riveter3","Cougar6","Rogue9","Countess12","Roulette15","Enchantress18","Shadow21","Enigma23","Siren22","1FemmeFatale","3Stiletto","6Firecracker","9Tattoo","12Geisha","15T-Back","18Goddess","21Temperance","23HalfPint","22Tequila","1Harlem","3Terror","6Heroin","9Thunderbird","12Infinity","15Ultra","18Insomnia","21Vanity","23Ivy","22Velvet","1Legacy","3Vixen","6Lithium","9Voodoo","12Lolita","15Wicked","18Lotus","21Widow","23Mademoiselle","22Xenon","Kahina","Teuta","Isis","Dihya","Artemis","Nefertiti","RunningEagle","Atalanta","Sekhmet","Colestah","Athena","Ishtar","CalamityJane","Enyo","Ashtart","PearlHeart","Bellona","Juno","BelleStarr1","WhiteTights3","Tanit6","HuaMulan9","Shieldmaiden12","Devi15","Boudica18","Valkyrie21","Selkie23","Medb22","Cleo1","Venus3","Fate6","Beguile9","Deviant12","Illusion15","Crafty18","Variance21","Delusion23","Deceit22","Caprice1","Deception3","Waylay6","Aberr9","Myth12","Ambush15","Variant18","Daydream21","Feint23","Hero22","NightTerror","Catch-22","Villain","Figment","Puzzler","1Daredevil","3Virtual","6Curio","9Mercenary","12Chicanery","15Prodigy","18Voyager","21Trick","23Breach","22Wanderer",};

    /// <summary>
    /// Registers the singleton and syncs the sound toggle before any Start runs. The animated texts
    /// are reset only when animationTxt is assigned, so scenes that lack those HUD texts skip the
    /// reset.
    /// </summary>
    private void Awake() {        
        Instance = this;
        CheckSoundBtn();
        if(animationTxt) {
            HideAnimText1();
            HideAnimText2();
            HideTimeUpTxt();
        }
    }
    // Use this for initialization
    void Start()
    {
        // StartPageIndex is static and set by GoMenu or Retry before a scene load, so a menu
        // reached from a run opens on the page that run asked for.
        ShowPage(StartPageIndex);

        // In the gameplay scene the loading canvas is kept alive across the next scene load,
        // except in help mode. In any other scene, an object named IngameLoading left over from a
        // previous load is destroyed here.
        if (SceneManager.GetActiveScene().name.Contains("HighwayMain"))
        {
            testVideoButton.gameObject.SetActive(false);
            if (GameManager._mode != GameMode.help)
            {
                DontDestroyOnLoad(loadingPage.gameObject);
            }
        }
        else
        {
            Debug.Log("Hide INgame Loading" + GameObject.Find("IngameLoading"));
            if (GameObject.Find("IngameLoading") != null)
                Destroy(GameObject.Find("IngameLoading").gameObject);
        }
        PlayerPrefs.GetInt(GameEnums.ProfilePic, 0);

    }
    /// <summary>
    /// Pages switch inside a coroutine, so even with zero delay the switch and its ad and music
    /// calls happen after a yield, not during the call.
    /// </summary>
    public void ShowPage(int index, float delay=0)
    {
        StartCoroutine(ShowPageFun(index, delay));
    }
    /// <summary>
    /// A call with one argument binds to this overload rather than to the one with a default
    /// parameter; both start the same coroutine with no delay.
    /// </summary>
    public void ShowPage(int index)
    {
        StartCoroutine(ShowPageFun(index, 0));
    }

    IEnumerator ShowPageFun(int index,float _delay)
    {        
        yield return new WaitForSeconds(_delay);

        // Every page that is active, including the target, is first sent out: pages with a UIBase
        // tween their elements out, and other pages are simply turned off.
        foreach (var page in pages)
        {
            if (page.activeSelf)
            {
                if (page.GetComponent<UIBase>())
                {
                    page.GetComponent<UIBase>().TweenOutAllElements();
                }
                else
                {
                    page.SetActive(false);
                }
            }
        }

        // The target page is switched on only after the others are handled.
        pages[index].SetActive(true);        
        Debug.Log("page Index " + index);

        if (AdManager.instance) AdManager.instance.HideLCMoreGames();

        // The upgrade set and its buttons are hidden on every switch and shown again only for page
        // 4, so leaving page 4 always hides them.
        if (upgradeSet)
        {
            upgradeSet.SetActive(false);
            upgradeButtons.SetActive(false); 
        }
            
        if (index == 4)
        {
            if (upgradeSet)
            {
                upgradeSet.SetActive(true);
                upgradeButtons.SetActive(true);
            }
        }

        // Page 0 restarts background track 0 and runs the in-game or menu ad actions depending on
        // the scene.
        if (index == 0)
        {

            _soundManager.PlayBgOf(0,true);
            if(SceneManager.GetActiveScene().name.Contains("HighwayMain"))
            {
                if (AdManager.instance) AdManager.instance.RunActions(AdManager.PageType.InGame, 1);
            }
            else
            {                
                if (AdManager.instance) AdManager.instance.RunActions(AdManager.PageType.Menu, 1);
            }
        }
        else if(index==1)
        {   //fail screen            
            // Fail page: retry pages only reach here after ShowRetryPage has already incremented
            // totalFails, so the count checked against the rating and sharing lists includes this
            // fail. For example, a list holding 3 matches on the third retry page of the session.
            if (SceneManager.GetActiveScene().name.Contains("HighwayMain"))
            {
                _soundManager.PlayBgOf(1);
                if (AdManager.instance)
                {
                    if (AdManager.instance.RatingPopInLevels.Contains(totalFails) || AdManager.instance.SharingPopInLevels.Contains(totalFails))
                    {
                        Debug.Log("Show LC.. level fails?? " + totalFails);
                        AdManager.instance.RunActions(AdManager.PageType.LC, totalFails);
                    }
                    else
                    {
                        if (AdManager.instance) AdManager.instance.RunActions(AdManager.PageType.LF, totalFails, PlayerPrefs.GetInt(GameEnums.bestDistance));
                    }
                    if (AdManager.instance) AdManager.instance.ShowLCMoreGames();
                }
            }
        }
        else if (index == 4)
        {
            //upgrade screen
            _soundManager.PlayBgOf(2);
            // In the gameplay scene the pause or upgrade page only changes the music; ad actions
            // run only when it opens in the menu.
            if (SceneManager.GetActiveScene().name.Contains("HighwayMain"))
            {
            }
            else
            {
                if (AdManager.instance) AdManager.instance.RunActions(AdManager.PageType.Upgrade, totalFails, PlayerPrefs.GetInt(GameEnums.bestDistance));

            }
        }
        else if (index == 2)
        {
           //challenge screen
            if(SceneManager.GetActiveScene().name.Contains("HighwayMain"))
            {
                _soundManager.PlayBgOf(1);
                if (AdManager.instance)
                {
                        Debug.Log("unlocked " + ChallengesHandler.currentChallenge);
                        AdManager.instance.RunActions(AdManager.PageType.LC, ChallengesHandler.currentChallenge);
                        AdManager.instance.ShowLCMoreGames();
                }
            }
            else
            {
                Debug.Log("unlocked " + ChallengesHandler.currentChallenge);
                if (AdManager.instance)
                {
                        AdManager.instance.RunActions(AdManager.PageType.LvlSelection, ChallengesHandler.currentChallenge);
                }
            }
        }
        else if (index == 3)
        {
            // Page 3 is the continue countdown page that Fail opens; ads here run only in the
            // gameplay scene.
            if (SceneManager.GetActiveScene().name.Contains("HighwayMain"))
            {
                if (AdManager.instance) AdManager.instance.RunActions(AdManager.PageType.PreLF, 1);
            }
        }
        else if (index == 5)
        {
            // The result page also fills the multiplayer result panel, so it reads the opponent
            // picture index chosen before the match.
            if (SceneManager.GetActiveScene().name.Contains("HighwayMain"))
            {//result page                
                if (AdManager.instance) AdManager.instance.RunActions(AdManager.PageType.LF, totalFails, PlayerPrefs.GetInt(GameEnums.bestDistance));
                if (AdManager.instance) AdManager.instance.ShowLCMoreGames();

                SetMultiResults();
            }
        }
    }

    /// <summary>
    /// Fills the multiplayer result panel. The winner is read from the text of textfields[7], so
    /// that text must already be set before page 5 opens; the winner is shown 500 coins and the
    /// loser 0.
    /// </summary>
    void SetMultiResults()
    {
        myPic_results.sprite = allPics[PlayerPrefs.GetInt(GameEnums.ProfilePic)];
        oppPic_results.sprite = allPics[_randOppPic];

        mywins.text = "Total Wins: " + PlayerPrefs.GetInt(GameEnums.MultiplayWins) + string.Empty;
        // Random.Range with ints excludes the upper bound, so the opponent's shown win count is
        // from 0 to 29.
        oppWins.text = "Total Wins: " + UnityEngine.Random.Range(0, 30) + string.Empty;

        if (textfields[7].text=="YOU WON")
        {
            opponentCash.text = "Coins : " + 0;
            myCash.text = "Coins : " + 500;
        }
        else
        {
            opponentCash.text = "Coins : " + 500;
            myCash.text = "Coins : " + 0;
        }
    }

    /// <summary>
    /// The first start goes into help mode and plays right away until the helpShowed preference is
    /// nonzero; after that it opens page 1 instead.
    /// </summary>
    public void StartGame()
    {
        //check for help page
        if (PlayerPrefs.GetInt(GameEnums.helpShowed, 0) == 0)
        {
            GameManager._mode = GameMode.help;
            _upgrade.PlayGame();
        }
        else
        {
            ShowPage(1);
        }

    }

    /// <summary>
    /// Pausing is ignored in help mode. Otherwise it sets the global pause flag and shows page 4,
    /// which also brings up the upgrade set.
    /// </summary>
    public void PauseGame()
    {
        if (GameManager._mode == GameMode.help)
            return;

        GameManager.isPause = true;
        ShowPage(4);
    }

    public void ResumeGame()
    {
        GameManager.isPause = false;
        ShowPage(0);
    }

    /// <summary>
    /// Entry point for a failed run. With continues left, the continue page and the countdown both
    /// start after 1 second, so the timer begins as the page appears; otherwise the retry page
    /// opens after 1 second.
    /// </summary>
    public void Fail()
    {
        Debug.Log("Fail " + GameManager.Score);
        if (totalContinues < 3)
        {
            if (GameManager._mode == GameMode.challenge)
            {
                Instance.ShowPage(3, 1);
                Invoke("StartFailTimer",1f);

            }
            else
            {
                Instance.ShowPage(3, 1);
                Invoke("StartFailTimer", 1f);
            }
        }      
        else
        {
            StartCoroutine(ShowRetryPage(1));

        }

        // Outside challenge mode the fail particle effect plays only if failEffect is assigned,
        // and it is hidden again after 1 second.
        if (failEffect && GameManager._mode != GameMode.challenge)
        {
            failEffect.SetActive(true);
            failEffect.GetComponentInChildren<ParticleSystem>().Play();
            Invoke("HideFailEffect", 1);
        }

        // In a timed challenge whose time has run out, the time-up text is shown instead of
        // switching the effect object on; the particle Play and the hide call still run in both
        // branches.
        if (GameManager._mode == GameMode.challenge)
        {
            if (ChallengesHandler.Instance.IsTimerLevel())
            {
                if (ChallengesUi.Instance.TimePending() < 0)
                {
                    ShowTimeup();
                }
                else {
                    failEffect.SetActive(true);
                }
                failEffect.GetComponentInChildren<ParticleSystem>().Play();
                Invoke("HideFailEffect", 1);
            }
            else
            {
                failEffect.SetActive(true);
                failEffect.GetComponentInChildren<ParticleSystem>().Play();
                Invoke("HideFailEffect", 1);
            }
        }
        // Each train's child audio source is disabled, so train sound stops as soon as the run
        // fails.
        var trains = FindObjectsOfType<TrainMovement>();

        foreach (var item in trains)
        {
            item.GetComponentInChildren<AudioSource>().enabled = false;
        }
    }

    /// <summary>
    /// Called through Invoke one second after Fail, which lets Update begin counting down.
    /// </summary>
    void StartFailTimer()
    {
        startTimer = true;       
    }

    void HideFailEffect()
    {
        failEffect.SetActive(false);
    }

    /// <summary>
    /// Sets the final distance and cash texts, then uses iTween to count distance, cash and
    /// overtakes up from 0 over 2 seconds after a 0.5 second delay through the OnUpdate callbacks.
    /// </summary>
    public void ShowScores()
    {
        textfields[1].text = "Distance: " + GameManager.Instance.distance.ToString() + " Meters";
        textfields[2].text = "Distance: " + GameManager.Instance.distance.ToString() + " Meters";
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", GameManager.Instance.distance, "onupdate", "OnUpdateVal", "time", 2, "delay", 0.5f));


        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", GameManager.coinsCollected, "onupdate", "OnUpdateCash", "time", 2, "delay", 0.5f));

        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", GameManager.Instance.overtakes, "onupdate", "OnUpdateOvertakes", "time", 2, "delay", 0.5f));
        // The run's coins are added to the store balance each time this runs.
        StoreManager.AddCoins(GameManager.coinsCollected);

        textfields[3].text = "Cash : " + GameManager.coinsCollected.ToString();
        textfields[4].text = "Cash : " + GameManager.coinsCollected.ToString();
        textfields[5].text = "Cash : " + GameManager.coinsCollected.ToString();

        // A new best distance is saved and submitted as a score only when it beats the stored one;
        // equal distances change nothing.
        if (GameManager.Instance.distance > PlayerPrefs.GetInt(GameEnums.bestDistance))
        {
            PlayerPrefs.SetInt(GameEnums.bestDistance, GameManager.Instance.distance);
            if (AdManager.instance) AdManager.instance.SubmitScore(PlayerPrefs.GetInt(GameEnums.bestDistance));
        }
    }

    /// <summary>
    /// iTween onupdate callback for cash; textfields[5] is not animated and keeps the final value
    /// set in ShowScores.
    /// </summary>
    void OnUpdateCash(int val)
    {
        textfields[3].text = "Cash : " + val.ToString();
        textfields[4].text = "Cash : " + val.ToString();
    }

    void OnUpdateOvertakes(int val)
    {
        textfields[8].text = "Overtakes : " + val.ToString();
        textfields[9].text = "Overtakes : " + val.ToString();

    }


    /// <summary>
    /// iTween onupdate callback that shows the distance as it counts up.
    /// </summary>
    void OnUpdateVal(int val)
    {
        textfields[1].text = "Distance: " + val + " Meters";
        textfields[2].text = "Distance: " + val + " Meters";
    }

    /// <summary>
    /// Stops the countdown and returns it to its start value of 6, ready for the next fail.
    /// </summary>
    public void cancelTimer()
    {
        startTimer = false;
        timerVal = 6;
    }

    /// <summary>
    /// Countdown in seconds, read by Update while startTimer is set.
    /// </summary>
    float timerVal = 6;
    private void Update()
    {

        // Countdown for the continue page. The fill is timerVal / 5, and the text is the rounded
        // value clamped to 0..10; for example, timerVal 4.6 shows 5 with fill 0.92.
        if (startTimer)
        {
            timerVal -= Time.deltaTime;
            failtimer.fillAmount = timerVal / 5;
            int val = Mathf.RoundToInt(timerVal);
            val = Mathf.Clamp(val, 0, 10);
            timerTxt.text = val.ToString();

            // At zero the continue button stops accepting presses, but the page stays up for two
            // more seconds.
            if (timerVal <= 0)
            {
                continueBtn.interactable = false;
            }

            // At -2, about 8 seconds after the timer starts, the countdown stops, any pending
            // Invoke of Fail is cancelled, the retry page opens at once and every train object is
            // destroyed.
            if (timerVal <= -2)
            {
                startTimer = false;
                Instance.CancelInvoke("Fail");
                StartCoroutine(ShowRetryPage(0));
                var trains = FindObjectsOfType<TrainMovement>();
                foreach (var item in trains)
                {
                    Destroy(item.gameObject);
                }
            }
        }
        if (_ingameSpeed != null)
        {
            // Speed readout is the bike's speed times 3 with a kp/h suffix, refreshed every frame
            // while the text exists.
            _ingameSpeed.text = BikeControl.Instance.bikeSpeed * 3 + " kp/h";


        }

        // While the magnet is on, its bar drains by 0.1 per second, so a full bar empties in 10
        // seconds; the fill is not refilled here, and the bar is hidden when the magnet is off.
        if (magnetProgress)
        {
            if (GameManager.Instance._bikeControl.magnetOn)
            {
                magnetProgress.gameObject.SetActive(true);
                magnetProgress.fillAmount -= Time.deltaTime * 0.1f;
            }
            else
            {
                magnetProgress.gameObject.SetActive(false);
            }
        }

        // The x2 bar drains at the same rate of 0.1 per second and is hidden while x2 is off.
        if (x2Progress)
        {
            if (GameManager.Instance._bikeControl.X2on)
            {
                 x2Progress.fillAmount -= Time.deltaTime * 0.1f;
                x2Progress.gameObject.SetActive(true);
            }
            else
            {
                x2Progress.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Waits val whole seconds (0 from the countdown, 1 from Fail), counts the fail, sets the retry
    /// button label and which unlock button shows for the mode, then opens the fail page and the
    /// scores.
    /// </summary>
    IEnumerator ShowRetryPage(int val)
    {
        yield return new WaitForSeconds(val);
        totalFails++;
        _retryText.text = GameManager._mode == GameMode.challenge ? "Retry" : "Next";
        unlockChallengesBtn.SetActive(false);
        unlockBikesBtn.SetActive(false);
        if (GameManager._mode == GameMode.challenge)
            unlockChallengesBtn.SetActive(true);
        else
            unlockBikesBtn.SetActive(true);


        Debug.Log("ShowRetryPage ");
        ShowPage(1);
        // ShowScores runs in the same frame as the ShowPage call, before the page coroutine
        // resumes, so the texts are filled before the fail page appears.
        ShowScores();
    }

    /// <summary>
    /// Cancels any pending Invoke of Fail on the singleton.
    /// </summary>
    public void Continue()
    {
        Instance.CancelInvoke("Fail");
    }

    /// <summary>
    /// Shows only the gift button at index val. An index at or past the end hides every button and
    /// shows none, so with 3 buttons a val of 3 clears them all.
    /// </summary>
    public void ShowGiftButton(int val)
    {

        if (val >= giftButtons.Length)
        {
            val = 0;
            foreach (var item in giftButtons)
            {
                item.SetActive(false);
            }
            return;
        }

        foreach (var item in giftButtons)
        {
            item.SetActive(false);
        }
        if (giftButtons[val])
            giftButtons[val].SetActive(true);
    }

    /// <summary>
    /// Same behaviour as ShowGiftButton, applied to the challenge-mode gift buttons.
    /// </summary>
    public void ShowGiftButtonChMode(int val)
    {

        if (val >= giftButtonsChMode.Length)
        {
            val = 0;
            foreach (var item in giftButtonsChMode)
            {
                item.SetActive(false);
            }
            return;
        }


        foreach (var item in giftButtonsChMode)
        {
            item.SetActive(false);
        }
        if (giftButtonsChMode[val])
            giftButtonsChMode[val].SetActive(true);
    }

    /// <summary>
    /// With an AdManager, the game continues only when the reward video callback reports success.
    /// Without one, it continues at once.
    /// </summary>
    public void VideoContinue()
    {
        Debug.Log("--------- Video Continue 111111");
        if (AdManager.instance)
        {
            AdManager.instance.ShowRewardVideoWithCallback((result) =>
            {
                Debug.Log("--------- Video Continue 222222 result=" + result);
                if (result)
                {
                    Debug.Log("--------- Video Continue 3333333 ");
                    ContinueGame();
                }
            });
        }

        else
        {
            ContinueGame();
        }

    }

    /// <summary>
    /// Uses one continue, stops and resets the countdown so Update cannot open the retry page, and
    /// resumes play through GameManager. In challenge mode it also hides the time-up text.
    /// </summary>
    public void ContinueGame()
    {
        Debug.Log("Continue Game ");
        totalContinues++;
        cancelTimer();
        GameManager.Contiue();
        if (GameManager._mode == GameMode.challenge)
            HideTimeUpTxt();
    }

    /// <summary>
    /// Returns to the menu on page 4. The challenge handler object is destroyed first so that the
    /// next scene gets a fresh one, and the loading canvas is shown while Menu loads.
    /// </summary>
    public void Retry()
    {
        StartPageIndex = 4;
        if (ChallengesHandler.Instance)
        {
            Destroy(ChallengesHandler.Instance.gameObject);
        }
        loadingPage.enabled = true;
        SceneManager.LoadScene("Menu");
        totalRetrys++;
    }
    /// <summary>
    /// Same return path as Retry but with a page chosen by the caller; it does not count a retry.
    /// </summary>
    public void GoMenu(int pageIndex = 0)
    {
        if (ChallengesHandler.Instance)
        {
            Destroy(ChallengesHandler.Instance.gameObject);
        }
        StartPageIndex = pageIndex;
        loadingPage.enabled = true;
        SceneManager.LoadScene("Menu");
    }



    /// <summary>
    /// Moves to the next challenge by incrementing the static index before Retry reloads the menu,
    /// so the index survives the scene load.
    /// </summary>
    public void NextChallenge()
    {
        ChallengesHandler.currentChallenge++;
        Debug.Log("NextChallenge " + ChallengesHandler.currentChallenge);
        Retry();
    }

    public void ShowScoreIngame(string str)
    {
        textfields[0].text = str;
    }

    public void SoundOn()
    {
        SoundManager.obj.EnableSounds();
        SoundManager.obj.EnableMusic();
        CheckSoundBtn();
    }
    public void SoundOff()
    {
        SoundManager.obj.DisableMusic();
        SoundManager.obj.DisableSounds();
        CheckSoundBtn();
    }

    /// <summary>
    /// Shows exactly one of the two sound buttons, according to the mute flag in SoundManager.
    /// </summary>
    void CheckSoundBtn()
    {
        sounOn.SetActive(!SoundManager.ismutesound);
        soundOff.SetActive(SoundManager.ismutesound);
    }



    /// <summary>
    /// Runs the full fail path first, then writes the reason text.
    /// </summary>
    public void ShowFail(string str)
    {
        Fail();
        failTxt.text = str;
    }

    public void AddCoin()
    {
        coinTxt.text = GameManager.coinsCollected.ToString();
    }

    /// <summary>
    /// Spawns a collectable icon at the coin position and moves it to the in-game collect status
    /// over 1 second. It is destroyed at 1.2 seconds, just after the move ends.
    /// </summary>
    public void AddCollectable(int _index)
    {
        GameObject img = Instantiate(_collectableRef, coinPos.transform);
        img.GetComponent<Image>().sprite = collectableSprites[_index];
        img.transform.localScale = Vector3.one;
        img.transform.localPosition = Vector3.zero;
        img.transform.DOMove(igCollectStatus.transform.position, 1f);
        Destroy(img, 1.2f);

    }

    /// <summary>
    /// Mode 0 opens page 8 without setting a mode. Mode 1 sets challenge mode for the challenge
    /// page. Mode 2 sets multiplay and asks for a profile name on page 6 only if none is stored.
    /// </summary>
    public void SelectMode(int mode)
    {
        if (mode == 0)
        {
            ShowPage(8);

        }
        else if (mode == 1)
        {
            Instance.ShowPage(2);
            GameManager._mode = GameMode.challenge;


        }
        else if (mode == 2)
        {
            GameManager._mode = GameMode.multiplay;
            if (PlayerPrefs.GetString(GameEnums.ProfileName, string.Empty) == string.Empty)
            {
                ShowPage(6);
            }
            else
            {
                ShowPage(4);
            }
        }
    }

    /// <summary>
    /// Each index picks a road layout and a time of day: 0 and 2 are one-way, 1 and 3 are two-way,
    /// 0 and 1 are day, and 2 and 3 are night. Every choice then opens page 4.
    /// </summary>
    public void SelectRoadModeType(int _modeIndex)
    {
        if (_modeIndex == 0)
        {
            GameManager._mode = GameMode.oneWayLoop;
            GameManager._worldMode = WorldMode.day;
            ShowPage(4);
        }
        else if (_modeIndex == 1)
        {
            GameManager._mode = GameMode.twoWayLoop;
            GameManager._worldMode = WorldMode.day;
            ShowPage(4);
        }
        else if (_modeIndex == 2)
        {
            GameManager._mode = GameMode.oneWayLoop;
            GameManager._worldMode = WorldMode.night;
            ShowPage(4);
        }
        else if (_modeIndex == 3)
        {
            GameManager._mode = GameMode.twoWayLoop;
            GameManager._worldMode = WorldMode.night;
            ShowPage(4);
        }
    }

    /// <summary>
    /// Toggles the challenge HUD and always hides the target status first, showing it again only if
    /// showTargStatusUI is set. With need set, it shows the target details, starts the challenge
    /// after 4 seconds, and fills one target image per current collectable, so _targetImages must
    /// have at least as many entries as there are collectables.
    /// </summary>
    public void ShowIGChallengeUI(bool need, bool showTargStatusUI = false)
    {
        igChallengeUI.SetActive(need);
        SowIgTargStatusUI(false);
        Debug.Log("**** ShowIGChallengeUI " + need);
        if (need)
        {
            ChallengesHandler.Instance.ShowTargetDetails();
            Invoke("ChallengeStart",4.0f);
            foreach (var item in _targetImages)
            {
                item.gameObject.SetActive(false);
            }
            for (int i = 0; i < ChallengesHandler.Instance.currentCollectables.Count; i++)
            {
                _targetImages[i].gameObject.SetActive(true);


                _targetImages[i].GetComponent<Image>().sprite = collectableSprites[ChallengesHandler.Instance.currentCollectables[i]];
            }
        }
        if (showTargStatusUI)
        {
            SowIgTargStatusUI(true);
        }
        // The challenge map is shown only when the current challenge has a target distance above
        // 0; this reads ChallengesHandler even when need is false.
        challengeMap.SetActive(ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge].taregetDistance > 0);
    }

    /// <summary>
    /// Back from page 4 returns to the page that leads to it in each mode: the challenge page, the
    /// multiplayer name page, or page 8 otherwise.
    /// </summary>
    public void UpgradeBack()
    {
        switch (GameManager._mode)
        {
            case GameMode.challenge:
                ShowPage(2);
                break;
            case GameMode.multiplay:
                ShowPage(6);
                break;
            default:
                ShowPage(8);
                break;
        }
    }

    public void SowIgTargStatusUI(bool need)
    {
        igTargStatusUI.SetActive(need);
    }

    public void ChallengeStart()
    {
        GameManager.Instance.ChallengeBegin();
    }

    /// <summary>
    /// The picture's sibling index is saved as the profile picture, so the order of the children
    /// must match allPics. The tick is moved under the chosen child and centred on it.
    /// </summary>
    public void SelectPicture(Transform child)
    {
        PlayerPrefs.SetInt(GameEnums.ProfilePic, child.GetSiblingIndex());
        _tick.SetParent(child);
        _tick.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
    }

    /// <summary>
    /// An empty name only shows a toast when AdManager is present; otherwise the name is saved and
    /// page 4 opens.
    /// </summary>
    public void EnterName(Text _text)
    {

        if (_text.text == string.Empty)
        {
            if (AdManager.instance) AdManager.instance.ShowToast("Please Enter your name");
        }
        else
        {
            PlayerPrefs.SetString(GameEnums.ProfileName, _text.text);
            ShowPage(4);
        }
    }

    /// <summary>
    /// Must be started as a coroutine. It shows the player's picture and name, picks an opponent
    /// picture from 0..9 and a name from the pool, waits 3 or 4 seconds (the int range excludes 5),
    /// stops the list animation on the opponent, then loads HighwayMain1 after 2 more seconds.
    /// </summary>
    public IEnumerator StartMultiplayer()
    {
        _playerPic.sprite = allPics[PlayerPrefs.GetInt(GameEnums.ProfilePic)];
        _playerName.text=PlayerPrefs.GetString(GameEnums.ProfileName);
        _randOppPic = UnityEngine.Random.Range(0, 10);
        _randOppName = UnityEngine.Random.Range(0, multiplayerNames.Length);
        Debug.Log("randOpp is " + _randOppPic);
        yield return new WaitForSeconds(UnityEngine.Random.Range(3, 5));
        opponentList.GetComponent<Animator>().enabled = false;
        opponentList.localPosition = new Vector3(0f, 112f, 0f);

        // Each picture slot in the list is 224 units apart, starting at 112; for example, picture
        // 3 gives y = 3 * 224 + 112 = 784.
        opponentList.localPosition = new Vector3(0f, _randOppPic * 224 + 112f, 0f);
        _OppName.text=multiplayerNames[_randOppName];
        vsImg.SetActive(true);
        vsImg.transform.DOPunchScale(Vector3.one * 5f, 0.3f, 2, 5);
        yield return new WaitForSeconds(2);
        Debug.Log("Go In game");
        SceneManager.LoadScene("HighwayMain1");


    }

    /// <summary>
    /// Enabling the Animator plays the floating text, and HideAnimText1 resets it.
    /// </summary>
    public void ShowTimeAdded(int timeAdded)
    {
        animationTxt.enabled = true;
        animationTxt.GetComponent<Text>().text = "+" + timeAdded + " Sec";
    }

    /// <summary>
    /// Shows a random bonus from 1 to 4, since the int upper bound is excluded.
    /// </summary>
    public void ShowOvertakeTxt()
    {
        animationTxt2.enabled = true;
        int val = Random.Range(1, 5);
        animationTxt2.GetComponent<Text>().text = "+" + val;
    }

    public void HideAnimText1()
    {
        animationTxt.GetComponent<Text>().text = string.Empty;
        animationTxt.enabled = false;
    }

    public void HideAnimText2()
    {
        animationTxt2.GetComponent<Text>().text = string.Empty;
        animationTxt2.enabled = false;
    }

    /// <summary>
    /// The time-up text needs both its object active and its Animator enabled; HideTimeUpTxt turns
    /// off both.
    /// </summary>
    public void ShowTimeup()
    {
        timeUpTxtAnimation.gameObject.SetActive(true);

        timeUpTxtAnimation.enabled = true;
    }

    public void HideTimeUpTxt()
    {
        timeUpTxtAnimation.gameObject.SetActive(false);
        timeUpTxtAnimation.enabled = false;
    }
}
