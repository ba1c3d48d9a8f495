/*
 * Pulses the color of a UI Image or TextMeshPro text between white and a target color a set number
 * of times, then removes itself. The static Create methods stop any tinting already on the target,
 * reset its color to white and add a fresh configured component. When that component's Start runs,
 * it begins a loop. TweenStart spends one of the remaining loops and tweens toward the target
 * color. TweenComplete tweens back to white and calls TweenStart again, until the count runs out.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TintTween : MonoBehaviour
{
    /// <summary>
    /// Remaining pulse count. Each TweenStart decrements it before testing, so 2 gives two pulses
    /// and then removal.
    /// </summary>
    public int Loops;
    public float Time;
    public Color ColorTo;

    public Image TargetImage;
    public TextMeshProUGUI TargetText;    

    /// <summary>
    /// Sets only the text target. Because exactly one target is non-null, each step chains a single
    /// completion callback.
    /// </summary>
    public static void Create(TMPro.TextMeshProUGUI text, Color colorTo, float time, int loops)
    {
        // Kills DOTween tweens targeting this text so an earlier pulse cannot keep changing its
        // color.
        ShortcutExtensions.DOKill(text);
        // Unity defers these Destroy calls to the end of the frame, so older components never run
        // alongside the new one for long.
        foreach (var item in text.GetComponents<TintTween>())
        {
            Destroy(item);
        }        
        // White is the resting color that each pulse returns to.
        text.color = Color.white;
        var tween = text.gameObject.AddComponent<TintTween>();
        tween.ColorTo = colorTo;
        tween.Time = time;
        tween.Loops = loops;
        tween.TargetImage = null;
        tween.TargetText = text;
    }
    public static void Create(Image image, Color colorTo, float time, int loops)
    {
        ShortcutExtensions.DOKill(image);
        foreach (var item in image.GetComponents<TintTween>())
        {
            Destroy(item);
        }
        image.color = Color.white;
        var tween = image.gameObject.AddComponent<TintTween>();
        tween.ColorTo = colorTo;
        tween.Time = time;
        tween.Loops = loops;
        tween.TargetImage = image;
        tween.TargetText = null;
    }    

    void Start()
    {
        TweenStart();
    }

    private void TweenStart()
    {
        // Example: Loops 1 tests 0 >= 0 and pulses once. The next call tests -1, which fails.
        if (--Loops >= 0)
        {
            if (TargetImage != null)
            {
                TargetImage
                    .DOColor(ColorTo, Time)
                    .OnComplete(TweenComplete);
            }
            if (TargetText != null)
            {
                TargetText
                    .DOColor(ColorTo, Time)
                    .OnComplete(TweenComplete);
            }
        }
        else
        {
            // Removes only this component. The image or text keeps its final white color.
            Destroy(this);
        }
        
    }

    /// <summary>
    /// Second half of a pulse. It returns to white over the same duration, then re-enters
    /// TweenStart.
    /// </summary>
    void TweenComplete()
    {
        if (TargetImage != null)
        {
            TargetImage
                .DOColor(Color.white, Time)
                .OnComplete(TweenStart);
        }
        if (TargetText != null)
        {
            TargetText
                .DOColor(Color.white, Time)
                .OnComplete(TweenStart);
        }
    }
}
