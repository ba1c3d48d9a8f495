/*
 * Shows a floating coin amount over an entity. SetCoins hides any earlier display, writes the
 * floored amount inside a color tag, floats the text up and fades it over three seconds, then
 * deactivates the object. OnDisable and isDisabled keep pending tweens from acting on a hidden
 * object.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class EntityCoinsText : MonoBehaviour
{
    TextMeshPro text;
    private float TweenValue;
    private bool isDisabled;

    private void OnDisable()
    {
        isDisabled = true;

        text.DOKill();
        DOTween.Kill(this);
    }

    private void HideText()
    {
        if (!isDisabled)
            gameObject.SetActive(false);
    }

    public void SetCoins(EntityInstance entityInstance, float multiplier)
    {
        // Deactivating fires OnDisable, which kills the earlier display's tweens before new ones
        // start.
        HideText();

        if (!MainApp.Model.GameData.OfflineCoinsConfirmed)
            return;

        gameObject.SetActive(true);

        if (text == null)
            text = GetComponentInChildren<TextMeshPro>();

        var sColor = string.Empty;
        if (MainApp.Model.GameData.IsBonusDoubleIncomeActive)
            sColor = "#FFFF00";
        else
            sColor = "#FFFFFF";

        text.text = string.Empty;

        var coins = entityInstance.StageHelper.GetCoinsGenerate(entityInstance.Id, MainApp.Model.GameData.IsBonusDoubleIncomeActive);
        // For example, 12.7 coins with multiplier 2 gives 25, while zero or less leaves the text
        // empty.
        double coinsToShow = System.Math.Floor(coins * multiplier);
        if (coinsToShow > 0)
        {
            text.text += "<color=" + sColor + ">" + ViewModel.Format(coinsToShow) + "</color>";
        }

        text.transform.localPosition = Vector3.zero;
        var color = Color.white;
        color.a = 1f;
        text.color = color;
        text.transform.DOLocalMoveY(0.5f, 3f);
        color.a = 0f;
        text.DOColor(color, 0.5f).SetDelay(2.5f);

        isDisabled = false;

        // The tweened value is unused; this is only a 3-second timer targeted at this, so
        // OnDisable can kill it.
        DOTween.To(() => TweenValue, x => TweenValue = 0f, 1f, 3f)
            .SetTarget(this)
            .OnComplete(HideText);

    }

}
