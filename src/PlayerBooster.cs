/*
 * While the game is unpaused and the booster is on, touching a collider tagged Danger spawns a
 * blast at the parent TrainMovement's position, removed after two seconds. If a SnakeControler
 * sits in that parent chain, the train's speed is zeroed and it is destroyed.
 */
using UnityEngine;

public class PlayerBooster : MonoBehaviour {
	[SerializeField] private BikeControl _player;
	RigidbodyConstraints _constrains;
	void Start () {
		
	}

	private void OnTriggerEnter (Collider cols) {
		if (GameManager.isPause) {
			return;
		}
		if (!_player.boosterOn) {
			return;
		}
		// Condition to destroy 
		if (cols.CompareTag ("Danger")) {
			// Requires a TrainMovement on the collider or one of its parents.
			GameObject _blastEffect = Instantiate ( GameManager.Instance.blastEffect.gameObject, cols.transform.GetComponentInParent<TrainMovement>().transform.position, Quaternion.identity);
			Destroy (_blastEffect, 2);

			if (cols.transform.GetComponentInParent<SnakeControler>()) {
				//Destroying the train 
				Vector3 targetDir = (transform.position - cols.transform.position).normalized;
				targetDir.x *= -1;

				if(transform.position.x - cols.transform.position.x>1){
					cols.transform.GetComponentInParent<TrainMovement> ()._speed = 0;
					cols.transform.GetComponentInParent<SnakeControler>().DestroyMe ();
				}
				else{
					cols.transform.GetComponentInParent<TrainMovement> ()._speed = 0;
					cols.transform.GetComponentInParent<SnakeControler>().DestroyMe ();
				}
			}
		}
	}

}
