/*
 * An entity card of the tutorial popup; ClearEarnedCoins kills the tweens of each earned coins
 * label under the holder and destroys it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialPopupEntity : MonoBehaviour
{
    public Image EntityIcon;
    public Transform EarnedCoinsHolder;

    public void ClearEarnedCoins()
    {
        foreach (var earnedCoins in EarnedCoinsHolder.GetComponentsInChildren<TutorialPopupEntityEarnedCoins>())
        {
            earnedCoins.transform.DOKill();
            earnedCoins.Text.DOKill();
            earnedCoins.CoinsImage.DOKill();
            // Tweens are killed first so none keeps animating an object that Destroy removes at
            // the end of the frame.
            Destroy(earnedCoins.gameObject);
        }
    }
}
