/*
 * Shows a frames-per-second readout averaged over each update interval, coloured red below 10,
 * yellow below 30 and green otherwise.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour {
    public float updateInterval = 0.5f;
    public Text uiText;

    private int frames;
    private float accum, timeleft;

    // Use this for initialization
    void Start () {
        timeleft = updateInterval;
    }
	
	// Update is called once per frame
	void Update () {
        // The interval is counted in scaled time, so its real length changes with timeScale.
        timeleft -= Time.deltaTime;
        // With timeScale 1, 30 frames of 1/60 s each add up to 1800, which averages to 60.
        accum += Time.timeScale / Time.unscaledDeltaTime;
        frames++;

        if (timeleft <= 0.0) {
            float fps = (float)(accum / frames);
            string format = System.String.Format("{0:F2} FPS", fps);
            uiText.text = format;

            if (fps < 10)
            {
                uiText.color = Color.red;
            }else if(fps < 30)
            {
                uiText.color = Color.yellow;
            }
            else
            {
                uiText.color = Color.green;
            }

            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
}
