/*
 * The tutorial's pointing hand in the tank. While Target is set and active it shows its children and
 * follows the target; a UI target's screen point is turned into a world point through the camera.
 */
using UnityEngine;

public class TutorialHand : MonoBehaviour
{
    public Transform Target;

    void Update()
    {
        bool show = Target != null && Target.gameObject.activeInHierarchy;
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf != show)
            {
                child.gameObject.SetActive(show);
            }
        }

        if (!show)
        {
            return;
        }

        Vector3 position = Target.position;
        if (IsUi(Target))
        {
            position = Camera.main.ScreenToWorldPoint(position);
        }
        position.z = transform.position.z;
        transform.position = position;
    }

    private static bool IsUi(Transform target)
    {
        Transform canvas = MainApp.UI != null ? MainApp.UI.transform : null;
        for (Transform t = target; t != null; t = t.parent)
        {
            if (t == canvas)
            {
                return true;
            }
        }
        return false;
    }
}
