/*
 * Sizes a child image named ProgressImage as a bar showing progress out of max, and tells Delegate
 * each new progress value.
 */
using UnityEngine;

public class Progress : MonoBehaviour {

    GameObject progressImage;
    float progress;
    float max;
    /// <summary>
    /// The image's width at Start counts as full, and progress * maxWidth / max sets the current
    /// width: progress 30 of max 120 on a 200-wide bar gives 50.
    /// </summary>
    float maxWidth;

    public delegate void ProgressUpdateDelegate(float value);
    /// <summary>
    /// Starts empty so SetProgress can call it without subscribers.
    /// </summary>
    public ProgressUpdateDelegate Delegate = delegate(float value)
    {
    };
    void Start()
    {
        
        // progressImage is looked up here, so SetProgress and SetMax depend on Start having run.
        progressImage = transform.Find("ProgressImage").gameObject;
        Vector2 size = progressImage.GetComponent<RectTransform>().sizeDelta;
        maxWidth = size.x;
    }

    public void SetProgress(float value) {
        this.progress = value;
        UpdateView();
        // Listeners are told only after the bar has been redrawn, and they receive the raw value,
        // not the width.
        Delegate(value);
    }

    public float GetProgress() {
        return this.progress;
    }

    public void SetMax(float value)
    {
        // Changing max redraws the bar but does not notify Delegate.
        this.max = value;
        UpdateView();
    }

    private void UpdateView()
    {
        Vector2 size = progressImage.GetComponent<RectTransform>().sizeDelta;
        size.x = progress * maxWidth / max;
        progressImage.GetComponent<RectTransform>().sizeDelta = size;
    }
}
