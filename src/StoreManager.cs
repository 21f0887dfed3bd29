/*
 * Keeps the coin balance in PlayerPrefs under GameEnums.totalCoins with a static cached copy,
 * raising coinsUpdatedEvent after each change so listeners can refresh. AddCoins rereads the
 * stored value before adding.
 */
using UnityEngine;
using UnityEngine.Events;

public class StoreManager : MonoBehaviour 
{
	public delegate void CoinsUpdateStatus();
	public static event CoinsUpdateStatus coinsUpdatedEvent;


	public static int totalCoins = 0;

	public static int GetCoins()
	{
		totalCoins = PlayerPrefs.GetInt(GameEnums.totalCoins, totalCoins);
		return totalCoins;
	}

	public static void AddCoins(int _coins,bool toastEnable=true)
	{
		totalCoins = GetCoins();
		totalCoins += _coins;
		// The lower bound floors the balance at zero; for example 5 plus -8 stores 0.
		totalCoins = Mathf.Clamp(totalCoins, 0, int.MaxValue);
		PlayerPrefs.SetInt(GameEnums.totalCoins, totalCoins);

		if(coinsUpdatedEvent != null)
			coinsUpdatedEvent();

		Debug.LogError("-->> AddCoins "+_coins);
		// A toast appears only for positive amounts, with toastEnable set and an AdManager
		// present.
		if(AdManager.instance != null && _coins>0 && toastEnable)
			AdManager.instance.ShowToast(_coins + " Coins added");
	}

	public static void DeductCoins(int coins)
	{
		totalCoins -= coins;
		totalCoins = Mathf.Clamp(totalCoins, 0, int.MaxValue);
		PlayerPrefs.SetInt(GameEnums.totalCoins, totalCoins);

		if(coinsUpdatedEvent != null)
			coinsUpdatedEvent();
	}
}
