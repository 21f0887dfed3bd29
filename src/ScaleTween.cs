/*
 * On start, iTween scales the object to 1.2 times unit size and back forever, linearly.
 */
using UnityEngine;

public class ScaleTween : MonoBehaviour
{
	void Start()
	{
		iTween.ScaleTo(gameObject,iTween.Hash("scale", Vector3.one * 1.2f, "time", 1, "loopType", iTween.LoopType.pingPong, "easeType", iTween.EaseType.linear));
	}


	void Update () {
		
	}
}
