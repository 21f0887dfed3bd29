/*
 * Shows the coin balance after a dollar sign and refreshes it on StoreManager's coins-updated
 * event while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PelnoRen
{
	public class CoinsStatus : MonoBehaviour {
		public Text txt;
		// Use this for initialization
		void OnEnable () {
            StoreManager.coinsUpdatedEvent += updateCoins;
			// Falls back to the first child Text when none is assigned.
			if (txt == null) {
				txt = GetComponentInChildren<Text> ();
			}
			txt.text = "$" + StoreManager.GetCoins ();
		}
			
		void updateCoins()
		{
			if (txt) {
				txt.text = "$" + StoreManager.GetCoins ();
			}
		}
        void OnDisable()
        {
            // Pairs with the subscription in OnEnable so the static event keeps no handler from a
            // disabled component.
            StoreManager.coinsUpdatedEvent -= updateCoins;
        }
	}
}
