/*
 * One earned coins label: its text and coin image, whose tweens TutorialPopupEntity kills before
 * removing it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TutorialPopupEntityEarnedCoins : MonoBehaviour
{
    public TextMeshProUGUI Text;
    public Image CoinsImage;
}
