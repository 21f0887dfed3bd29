/*
 * Serializable group of UI transforms with delay, distance, time and fade settings.
 */
using UnityEngine;


[System.Serializable]
public class UiElementSet {

	public Transform[] elements;
	public float Delay;
	public float distance =500f;
	public float time= 0.4f;
	public float elementsDelay=0.01f;
	public bool needFade=true;

}
