/*
 * Plays the rider animation only while the bike's speed exceeds 20; at 20 or below, the animator
 * speed drops to 0.
 */
using UnityEngine;

public class PlayerAnimationHandler : MonoBehaviour {
	public static PlayerAnimationHandler Instance;
	[SerializeField]Animator _aimator;
	[SerializeField]BikeControl _bike;
	private void Awake () {
		Instance = this;
	}

	void Update () {
		if (_bike._speed > 20) {
			_aimator.speed = 1;
		} else {
			_aimator.speed = 0;
		}
	}

	public void SetToFallAnim () {

	}

	public void VictoryAnim () {

	}
}
