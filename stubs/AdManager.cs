// Stand-in for the ad, purchase and leaderboard service (no such service is reachable here).
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public enum PageType { Menu, InGame, LC, LF, PreLF, Upgrade, LvlSelection }

    public static AdManager instance;
    public List<int> RatingPopInLevels = new List<int>();
    public List<int> SharingPopInLevels = new List<int>();

    void Awake()
    {
        instance = this;
    }

    public void RunActions(PageType page, int level, int score = 0)
    {
        Debug.Log("ads: page " + page + ", level " + level + ", score " + score);
    }

    public void ShowLCMoreGames()
    {
        Debug.Log("ads: more games shown");
    }

    public void HideLCMoreGames()
    {
        Debug.Log("ads: more games hidden");
    }

    public void SubmitScore(int score)
    {
        Debug.Log("leaderboard: score " + score + " submitted");
    }

    public void ShowToast(string text)
    {
        Console.WriteLine("toast: " + text);
    }

    public void ShowRewardVideoWithCallback(Action<bool> callback)
    {
        Debug.Log("ads: no reward video to play, reported as watched");
        callback(true);
    }

    public void BuyItem(int item, bool consumable, GameObject caller)
    {
        Debug.Log("purchase: item " + item + " for " + caller.name + " not paid");
    }
}
