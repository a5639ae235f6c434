using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Plays the tutorial video with timed localized subtitles and loads Level_1 when the video ends or
/// Proceed is called. The subtitles tutorial_1 to tutorial_7 are loaded at Start and shown in order
/// as the playback time passes each value in swapSubs.
/// </summary>
public class Tutorial : MonoBehaviour
{
    public VideoPlayer videoPlayer;
    public Text subtitles;

    private int subsIndex;
    private string[] localizedSubs;

    /// <summary>
    /// Show times in seconds, one per subtitle; it must have at least as many entries as
    /// localizedSubs.
    /// </summary>
    private float[] swapSubs =
    {
        0.5f, 3.5f, 6.6f, 12.0f, 18f, 24f, 27.5f
    };

    private void Awake()
    {
        // Cleared in Awake so no text shows before the first time is reached.
        subtitles.text = string.Empty;
    }

    private void Start()
    {
        // Reaching the end of the video calls End, which loads the level.
        videoPlayer.loopPointReached += End;
        Cursor.visible = true;

        localizedSubs = new string[7];
        for (int i = 0; i < localizedSubs.Length; i++)
            localizedSubs[i] = LocalizationManager.instance.GetLocalizedValue("tutorial_" + (i + 1));
    }

    private void Update()
    {
        if (subsIndex >= localizedSubs.Length)
            return;

        // Frame over frameCount is the fraction of the clip played; times the clip length it gives
        // seconds. Example: frame 300 of 900 in a 30 s clip is 10 s, which is past 6.6.
        float seconds = (float)videoPlayer.frame / videoPlayer.clip.frameCount;

        if (seconds * videoPlayer.clip.length >= swapSubs[subsIndex])
        {
            subtitles.text = localizedSubs[subsIndex];
            // At most one subtitle advances per frame, so after a jump the captions catch up one
            // frame at a time.
            subsIndex++;
        }
    }

    public void End(VideoPlayer vp)
    {
        Proceed();
    }

    public void Proceed()
    {
        videoPlayer.Stop();
        StartCoroutine(Loading.LoadScene("Level_1"));
    }
}
