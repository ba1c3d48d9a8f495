/*
 * Base tap handler for an entity's collider: OnPointerUp forwards to the overridable OnClick, and
 * Dispose blocks further taps by disabling the BoxCollider2D.
 */
using UnityEngine;

public class EntityBehaviour : MonoBehaviour
{
    public Entity Entity;

    private void OnPointerUp()
    {
        OnClick();
    }

    public virtual void OnClick() { }

    public virtual void Dispose()
    {
        SetMouseEnabled(false);
    }

    public void SetMouseEnabled(bool value)
    {
        GetComponent<BoxCollider2D>().enabled = value;
    }
}
