/*
 * Slides each set's elements sideways, fading their Image or Text when the set asks, then
 * deactivates this object once the latest-ending move completes, or at once if nothing moved.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIBase : MonoBehaviour {

	[SerializeField]
	UiElementSet[] sets;

	public void TweenOutAllElements()
	{
		Tween last = null;
		float lastEnd = -1;
		foreach (var set in sets) {
			float delay = set.Delay;
			foreach (var element in set.elements) {
				Tween tween = element.DOLocalMove(element.localPosition + Vector3.right * set.distance, set.time).SetDelay(delay);
				if (set.needFade) {
					if (element.GetComponent<Image>())
						element.GetComponent<Image>().DOFade(0, set.time).SetDelay(delay);
					if (element.GetComponent<Text>())
						element.GetComponent<Text>().DOFade(0, set.time).SetDelay(delay);
				}
				if (delay + set.time > lastEnd) {
					lastEnd = delay + set.time;
					last = tween;
				}
				// With Delay 0 and elementsDelay 0.1, the third element starts at 0.2.
				delay += set.elementsDelay;
			}
		}
		if (last == null)
			gameObject.SetActive(false);
		else
			last.OnComplete(() => gameObject.SetActive(false));
	}
}
