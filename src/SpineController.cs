/*
 * Destroys its game object when its Spine animation completes. DestroyAtComplete hooks the
 * SkeletonAnimation's Complete event when one is attached, and logs any exception as a warning
 * instead of throwing.
 */
using System;
using Spine;
using Spine.Unity;
using UnityEngine;

public class SpineController : MonoBehaviour
{

    public void DestroyAtComplete()
    {
        try
        {
            if (GetComponent<SkeletonAnimation>() != null)
            {
                GetComponent<SkeletonAnimation>().AnimationState.Complete += AnimationComplete;
            }
        }
        catch (Exception e)
        {
            ExternalServices.Applogs.Log("SpineController.DestroyAtComplete." + e.Message, e.StackTrace, LogType.Warning);
        }
    }

    void AnimationComplete(TrackEntry trackEntry)
    {
        Destroy(gameObject);
    }

}
