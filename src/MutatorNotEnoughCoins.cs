/*
 * Short-lived label spawned on a failed purchase. It shows CoinsValue and drifts 40 units up over
 * a second while the text fades, and the icon fades in the second half. It destroys itself when a
 * one-second tween completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MutatorNotEnoughCoins : MonoBehaviour
{
    public double CoinsValue;

    private float TweenValue; // just for setting delay
    
    private void Start()
    {
        var icon = transform.Find("Icon").GetComponent<Image>();
        var text = transform.Find("Text").GetComponent<TextMeshProUGUI>();

        // Read in Start, so CoinsValue must be set right after Instantiate.
        text.text = ViewModel.Format(CoinsValue);

        transform.DOMoveY(transform.position.y + 40, 1);
        DOTween.ToAlpha(() => text.color, x => text.color = x, 0, 1);
        DOTween.ToAlpha(() => icon.color, x => icon.color = x, 0, 0.5f).SetDelay(0.5f);
        DOTween.To(() => TweenValue, x => TweenValue = 0, 1, 1).OnComplete(() => OnTweenComplete());
    }
    
    private void OnTweenComplete()
    {
        Destroy(gameObject);
    }
}
