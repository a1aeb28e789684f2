/*
 * Averages the frame rate over fixed intervals and writes it to the attached GUIText. The script
 * disables itself when no GUIText exists.
 */
using System;
using UnityEngine;

[Serializable]
public class FPS : MonoBehaviour
{
    public FPS()
    {
        updateInterval = 0.5F;
    }

    public virtual void Start()
    {
        if (!guiText)
        {
            print("FramesPerSecond needs a GUIText component!");
            enabled = false;
            return;
        }
        else timeleft = updateInterval;
    }

    public virtual void Update()
    {
        timeleft -= Time.deltaTime;
        // Each frame adds its instantaneous rate, scaled by timeScale. At interval end the sum is
        // divided by the frame count, e.g. 30 frames summing 1800 shows 60.00.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
        if (!(timeleft > 0))
        {
            guiText.text = (accum / frames).ToString("f2");
            timeleft = updateInterval;
            accum = 0;
            frames = 0;
        }
    }

    public float updateInterval;

    private float accum;

    private int frames;

    private float timeleft;
}
