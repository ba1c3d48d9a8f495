/*
 * An empty component that only lets a GameObject be found by its type.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour
{
}
