/*
 * A progress bar's fill: SetValues sizes its width to the full width times value / max, the full
 * width being the width it had when first set.
 */
using UnityEngine;

public class Bar : MonoBehaviour
{
    public float Value;
    public float MaxValue;

    private float _fullWidth = -1;

    public void SetValues(float value, float maxValue)
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        if (_fullWidth < 0)
        {
            _fullWidth = rectTransform.sizeDelta.x;
        }

        Value = value;
        MaxValue = maxValue;
        float part = maxValue > 0 ? Mathf.Clamp01(value / maxValue) : 0;
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _fullWidth * part);
    }
}
