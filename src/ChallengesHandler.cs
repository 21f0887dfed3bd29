/*
 * Holds the list of challenge definitions and runs them in two scenes, chosen by the IsInGame
 * flag. In the menu scene, Start reads the unlocked count from PlayerPrefs, numbers the challenge
 * buttons and dims the locked ones. SelectChallenge and StartChallenge then take the challenge
 * from a button's sibling index and keep it in static currentChallenge, so the choice survives
 * loading the game scene. In the game scene, Start places checkpoint and finish objects along z,
 * and ShowTargetDetails starts a once-per-second check picked by target type. EvaluateAll ends the
 * level once every target is met, then raises and saves the unlocked count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement; 

[System.Serializable]
// data holder
public class ChallangeData
{
    // target in meters for distance based challenges
    public int taregetDistance;
    /// <summary>
    /// Both targets are checked together in EvaluateAll against GameManager overtakes and
    /// coinsCollected; a zero target counts as met for any non-negative count.
    /// </summary>
    public int targetTrafficCross;
    public int targetCoins;

    /// <summary>
    /// Checkpoint data for distance challenges: the game-scene Start puts the finish object at the
    /// last distance and stop objects at the earlier ones.
    /// </summary>
    public targetDetails _targets;

    [Space]
    [Header("Theme")]
    public themeType _theme;

    // overrites world mode
    public WorldMode _challengeWorldMode;

    public Difficulty _difficulty = Difficulty.medium;
} 


/// <summary>
/// Distances are read by loop index when placing markers, durations by currentTarget, which starts
/// at 1, so the countdown reads duration entry 1 first.
/// </summary>
[System.Serializable]
public class targetDetails
{
    
    // target checkpoint distances in meters
    public int[] targetDistances;

    // target checkpoint durations in seconds
    public int[] targetDurations;

}

public class ChallengesHandler : MonoBehaviour {

    /// <summary>
    /// Indexed by currentChallenge, which comes from a button's sibling index, so entry order
    /// follows the button order under the panel.
    /// </summary>
    public ChallangeData[] _challanges;
    

    [SerializeField]
    Text timerTxt, detailsTxt,ingameDetail,detailTitle;

    [SerializeField]
    GameObject DetailPop;

    /// <summary>
    /// Count of playable challenges, 1 when nothing is saved; buttons from this index on are
    /// dimmed.
    /// </summary>
    static public int unlockedChallenges;
    //define public instance
    public static ChallengesHandler Instance;

    [SerializeField]
    bool LevelTesting;
    [SerializeField]
    int testLevel;

    Button[] chButtons;

    [SerializeField]
    GameObject challengesPanel;
    private void Awake()
    {
        Instance = this;
        // Runs in Awake so the test level is set before Start places markers or ShowTargetDetails
        // reads it.
        if (LevelTesting)
            currentChallenge = testLevel;  
    }


    void Start () {
        if (!IsInGame)
        {
            unlockedChallenges = PlayerPrefs.GetInt(GameEnums.challangesCompleted, 1);
            
            DetailPop.SetActive(false);
            chButtons = challengesPanel.GetComponentsInChildren<Button>();
            Debug.Log("btns "+ chButtons.Length);
            for (int i = 0; i < chButtons.Length; i++)
            {
                // Labels follow the order GetComponentsInChildren returns, starting at 1.
                chButtons[i].GetComponentInChildren<Text>().text = "" + (i+1);
            }
            RefreshVisualButtons();
        }

        if (IsInGame)
        {
            if(GameManager._mode == GameMode.challenge)
            {
                // Only distance challenges get track markers; coin and overtake challenges return
                // here.
                if (Instance._challanges[currentChallenge].taregetDistance <= 0)
                    return;
                var point = Instantiate(finishPoint);
                // Example: targetDistances {300, 600, 1000} puts the finish at z 1000 and stops at
                // z 300 and 600, each lifted 0.8 units; with no parent, localPosition is the world
                // position.
                point.transform.localPosition = Vector3.forward * Instance._challanges[currentChallenge]._targets.targetDistances[Instance._challanges[currentChallenge]._targets.targetDistances.Length - 1];
                point.transform.position += Vector3.up * 0.8f;
                for (int i=0;  i < Instance._challanges[currentChallenge]._targets.targetDistances.Length-1; i++)
                {
                    point = Instantiate(stopPoint);
                    point.transform.localPosition = Vector3.forward * Instance._challanges[currentChallenge]._targets.targetDistances[i];
                    point.transform.position += Vector3.up * 0.8f;
                }


            }
        }
  
    }
    /// <summary>
    /// Button alpha doubles as the lock flag read by SelectChallenge: every button is made
    /// interactable and opaque, then those from unlockedChallenges on drop to 0.5 alpha. With 3
    /// unlocked and 10 buttons, indices 3 to 9 are dimmed.
    /// </summary>
    private void RefreshVisualButtons()
    {
        if (IsInGame)
        {
            return;
        }
        for (int i = 0; i < chButtons.Length; i++)
        {
            chButtons[i].interactable = true;
        }
        for (int i = 0; i < chButtons.Length; i++)
        {
            Color _col = chButtons[i].GetComponent<Image>().color;
            _col.a = 1f;
            chButtons[i].GetComponent<Image>().color = _col;
        }
        for (int i = unlockedChallenges; i < chButtons.Length; i++)
        {
            Color _col = chButtons[i].GetComponent<Image>().color;
            _col.a = 0.5f;
            chButtons[i].GetComponent<Image>().color = _col;
        }
               
    }
    public void SelectChallenge(Transform tr)
    {
        // A dimmed button counts as locked, so the tap goes to AdManager instead of selecting a
        // challenge.
        if(tr.GetComponent<Image>().color.a <1)
        {
            if (AdManager.instance)
                AdManager.instance.BuyItem(2, true, gameObject);
            return;
        }
        // Kept so StartChallenge can read the index again after the detail page is shown.
        challengeSlide = tr;
        currentChallenge = tr.GetSiblingIndex();

            if (_challanges[currentChallenge].taregetDistance > 0)
            {
                detailsTxt.text = "Reach " + _challanges[currentChallenge].taregetDistance + " meters";
            }


        
        UIHandler.Instance.ShowPage(4);         
    }
    public static int currentChallenge = 0;
    public void CloseDetail()
    {

        DetailPop.SetActive(false);
    }

    /// <summary>
    /// Without a stored slide the current value stays, for example a LevelTesting index. The chosen
    /// index survives the scene load because currentChallenge is static.
    /// </summary>
    public void StartChallenge()
    {
      


        Transform _tr = challengeSlide;
        if (_tr)
        {
              Debug.Log( "tr"+_tr.name);
            currentChallenge = _tr.GetSiblingIndex();
            Debug.Log(""+ _tr.GetSiblingIndex()+" "+_tr.parent.GetSiblingIndex()); 
        }
        
        Debug.Log("currentChallenge "+currentChallenge+" unlockedChallenges "+unlockedChallenges);
        if (currentChallenge > unlockedChallenges)
         
            return;

        SceneManager.LoadScene("HighwayMain1");

      

    }


    /// <summary>
    /// Only one target type is watched, picked in the order distance, coins, overtakes; its check
    /// runs every second after a one-second delay. A distance challenge shows the checkpoint count,
    /// so one entry gives "Reach 1 check point".
    /// </summary>
    public void ShowTargetDetails()
    {
        Debug.Log("ShowTargetDetails "+currentChallenge);
        if (_challanges[currentChallenge].taregetDistance > 0) 
        {
            InvokeRepeating("ValidateScore", 1f, 1f);
            detailsTxt.text = "Reach " + _challanges[currentChallenge]._targets.targetDistances.Length + ((_challanges[currentChallenge]._targets.targetDistances.Length) > 1 ? " check points " : " check point");
        }
        else if (_challanges[currentChallenge].targetCoins > 0)
        {
            InvokeRepeating("ValidateCoins", 1f, 1f);
            detailsTxt.text = "Collect " + _challanges[currentChallenge].targetCoins +" Cash";
        }
        else if (_challanges[currentChallenge].targetTrafficCross > 0)
        {
            InvokeRepeating("ValidateTrafficOvertaken", 1f, 1f);
            detailsTxt.text = "Overtake "+_challanges[currentChallenge].targetTrafficCross + " Vehicles Closely";
        }
    }
    /// <summary>
    /// These are called by name through InvokeRepeating and CancelInvoke, so renaming one breaks
    /// both calls without a compile error.
    /// </summary>
    void ValidateScore()
    {
        EvaluateAll();
    }
    void ValidateTrafficOvertaken()
    {
        EvaluateAll();
        ChallengesUi.Instance.VehiclesOvertakenProgress();
    }
    void ValidateCoins()
    { 
        EvaluateAll(); 
        ChallengesUi.Instance.CoinsCollectionProgress();
    }
    void ValidateTarget()
    {
        EvaluateAll(); 
    }
    void ValidateAllTargets()
    {
    }
    void EvaluateAll()
    {
       
        // All three targets must be met whichever check called this; targets left at zero pass at
        // once.
        if (GameManager.Instance.distance >= _challanges[currentChallenge].taregetDistance &&
            GameManager.Instance.overtakes >= _challanges[currentChallenge].targetTrafficCross &&
            GameManager.coinsCollected >= _challanges[currentChallenge].targetCoins)
        {
            Debug.Log("Level Complete");
            GameManager.Instance.PlayerVictory();
            SoundManager.obj.StopBgM();
            SoundManager.obj.PlaySource3Clip(5, 0, " no char sound");
            UIHandler.Instance.ShowPage(2,4f);
            GameManager.coinsCollected += 70;
            UIHandler.Instance.ShowScores();

            if(completeEffect)
            completeEffect.SetActive(true);
            // Pausing stops ChallengesUi.Update, so the countdown can no longer fail a finished
            // level; every repeating check is then cancelled.
            GameManager.isPause = true;
            CancelInvoke("ValidateScore");
            CancelInvoke("ValidateCoins");
            CancelInvoke("ValidateTarget");
            CancelInvoke("ValidateAllTargets");
            CancelInvoke("ValidateTrafficOvertaken");

            // Only finishing the newest unlocked challenge unlocks another: with 3 unlocked,
            // finishing index 2 gives 4, while replaying index 0 keeps 3.
            if (currentChallenge >= unlockedChallenges-1)
            {
                unlockedChallenges ++;
            }
            PlayerPrefs.SetInt(GameEnums.challangesCompleted, unlockedChallenges);

            TrainsCreator.Instance.StopAllTraffic(); 
        }
        



    }
     /// <summary>
     /// Adds the duration at currentTarget to the countdown and advances; after the increment the
     /// display reads currentTarget - 1, the same entry. Each call needs an entry at currentTarget.
     /// </summary>
     public void AddTargetTime()
    {
        Debug.Log("currentTarget "+currentTarget);
        Debug.Log("currentChallenge " + currentChallenge);
        Debug.Log("Time adding " + _challanges[currentChallenge]._targets.targetDurations[currentTarget]);
        ChallengesUi.Instance.AddTime(_challanges[currentChallenge]._targets.targetDurations[currentTarget]);
        currentTarget++;
        UIHandler.Instance.ShowTimeAdded(_challanges[currentChallenge]._targets.targetDurations[currentTarget - 1]);
    }
    /// <summary>
    /// Only distance challenges are timed, the same test ChallengesUi.Update uses.
    /// </summary>
    public bool IsTimerLevel()
    {
        if (_challanges[currentChallenge].taregetDistance > 0)
            return true;
        else
            return false;
    }
    /// <summary>
    /// Instance field starting at 1, so each newly loaded handler begins from duration entry 1.
    /// </summary>
    public int currentTarget = 1;

    /// <summary>
    /// Set per scene in the inspector; false selects the menu behaviour in Start and
    /// RefreshVisualButtons.
    /// </summary>
    [SerializeField]
    bool IsInGame;


    [SerializeField]
    public GameObject stopPoint, finishPoint;

    Transform challengeSlide;

    [SerializeField]
    GameObject completeEffect;

    /// <summary>
    /// Static, so it relies on Instance being set; the refresh does nothing in the game scene.
    /// </summary>
    public static void UnlockAllChallenges()
    {
        unlockedChallenges = 50;
        PlayerPrefs.SetInt(GameEnums.challangesCompleted, unlockedChallenges);
        Instance.RefreshVisualButtons();
    }

    [SerializeField]
    Image challengeProgress;

    public List<int> currentCollectables = new List<int>();
    public List<int> currentCollectableCounts = new List<int>();
}
