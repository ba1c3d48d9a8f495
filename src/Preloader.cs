/*
 * Loads a fixed list of resources and finally a scene one at a time, with the list acting as a
 * queue, and shows overall progress as the width of a UI bar. Start sets up the queue and gives
 * each entry its own slice of the bar. Each entry's weight decides the size of its slice. Update
 * then works only on the head entry. It starts that entry's async operation if it has not started
 * yet, fills the bar up to the entry's slice scaled by the operation's progress, and drops the
 * entry once the operation reports done.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One queued load: either a resource path or a scene name, the running operation, and the slice of
/// the bar it owns.
/// </summary>
internal class ResourceAsyncLoadData
{
    public AsyncOperation Async;
    public string Resource;
    public string Scene;
    
    /// <summary>
    /// Weight of this load as a fraction of the whole bar.
    /// </summary>
    public float Progress;
    /// <summary>
    /// Start of this load's slice. It is the sum of the weights of all earlier entries.
    /// </summary>
    public float ProgressFrom;
    public float ProgressTo;
}

public class Preloader : MonoBehaviour
{
    /// <summary>
    /// Work queue: index 0 is the load in progress, and finished entries are removed from the
    /// front.
    /// </summary>
    List<ResourceAsyncLoadData> AsyncData;
    RectTransform ProgressBar;
    float MaxWidth;
    bool Initialized;

    void Start()
    {
        // Both child paths must exist under this object, or GetComponent is called on null and
        // throws.
        ProgressBar = transform.Find("ProgressBarBg/ProgressBarFg").GetComponent<RectTransform>();
        MaxWidth = transform.Find("ProgressBarBg").GetComponent<RectTransform>().sizeDelta.x;
        ProgressBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);

        AsyncData = new List<ResourceAsyncLoadData>();
        AsyncData.Add(new ResourceAsyncLoadData() { Resource = "Prefabs/MainCanvas", Progress = 0.3f });
        AsyncData.Add(new ResourceAsyncLoadData() { Resource = "Definitions/IDLE_MERGE_GAME_CONFIG", Progress = 0.05f });
        AsyncData.Add(new ResourceAsyncLoadData() { Resource = "Definitions/IDLE_MERGE_GAME_CHARACTER", Progress = 0.05f });
        AsyncData.Add(new ResourceAsyncLoadData() { Resource = "Definitions/IDLE_MERGE_GAME_PLAYER", Progress = 0.05f });
        AsyncData.Add(new ResourceAsyncLoadData() { Resource = "Definitions/Stages", Progress = 0.05f });
        AsyncData.Add(new ResourceAsyncLoadData() { Resource = "Definitions/Events", Progress = 0.05f });
        AsyncData.Add(new ResourceAsyncLoadData() { Resource = "Definitions/EventCharacters", Progress = 0.05f });
        AsyncData.Add(new ResourceAsyncLoadData() { Resource = "Graphics/hud", Progress = 0.2f });
        AsyncData.Add(new ResourceAsyncLoadData() { Scene = "Main", Progress = 0.2f });
        // Running sum that turns weights into slices. The weights add up to 1.0 (0.3 + 6×0.05 +
        // 0.2 + 0.2), so the last slice ends at the bar's full width.
        float Progress = 0;
        foreach (var data in AsyncData)
        {
            data.ProgressFrom = Progress;
            Progress += data.Progress;
            data.ProgressTo = Progress;
        }
    }

    void Update()
    {
        if (AsyncData.Count == 0)
        {
            return;
        }
        
        // Starts the head load lazily, once per entry. A resource path is tried before a scene
        // name.
        if (AsyncData[0].Async == null)
        {
            if (AsyncData[0].Resource != null)
            {
                AsyncData[0].Async = Resources.LoadAsync(AsyncData[0].Resource);                
            }
            else
            if (AsyncData[0].Scene != null)
            {                
                // With the default single mode, this load replaces the currently loaded scenes.
                AsyncData[0].Async = SceneManager.LoadSceneAsync(AsyncData[0].Scene);
            }
        }
        
        if (AsyncData[0].Async != null)
        {
            // Width is the slice start plus the slice length scaled by the operation's progress.
            // Example: MaxWidth 500, hud slice 0.6 to 0.8, progress 0.5 gives 500×0.6 +
            // 500×0.2×0.5 = 350.
            ProgressBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (MaxWidth * AsyncData[0].ProgressFrom) + (MaxWidth * (AsyncData[0].ProgressTo - AsyncData[0].ProgressFrom) * AsyncData[0].Async.progress));
            if (AsyncData[0].Async.isDone)
            {
                // Removing the head lets the next Update start the following entry.
                AsyncData.RemoveAt(0);
            }
                
        }
    }
}
