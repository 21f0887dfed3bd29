/*
 * Pulses the object's scale endlessly with a DOTween yoyo loop, and puts back its starting scale
 * when stopped or reset.
 */
using DG.Tweening;
using UnityEngine;

public class LoopScale : MonoBehaviour
{
    [SerializeField]
    public Vector3 scale;
    [SerializeField]
    public float time;
    [SerializeField]
    private float delay;
    [SerializeField]
    private Ease _ease;

    private Vector3 orgScale = Vector3.one;

    private void Start()
    {
        orgScale = transform.localScale;
        transform.DOKill();
        StartTween();
    }
    private void OnDisable()
    {
        transform.DOKill();
        transform.localScale = orgScale;
    }
    public void ResetTween()
    {
        transform.localScale = orgScale;
        transform.DOPause();
        // Zeroed values make a later StartTween aim at plain Vector3.one unless a caller sets new
        // ones first.
        scale = Vector3.zero;
        time = 0;
    }
    public void StartTween()
    {
        transform.localScale = orgScale;
        // The target is Vector3.one plus the offset, so an offset of (0.2,0.2,1) yoyos toward
        // (1.2,1.2,2).
        transform.DOScale(Vector3.one + scale, time).SetDelay(delay).SetLoops(-1, LoopType.Yoyo).SetEase(_ease);
        transform.DOPlay();
    }
}
