/*
 * Base class whose overridable hook does nothing until a subclass overrides it.
 */
using UnityEngine;
using DG.Tweening;

public class CommonUIActions : MonoBehaviour {

	protected virtual void SampleAction()
	{

	}
}
