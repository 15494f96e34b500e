/*
 * Shows progress as an hourglass animation and a percentage label that count up toward targets set
 * by number keys: 1 resets to zero, and 2 to 5 ask for 25, 50, 75 or 100. One coroutine is kept in
 * a field so it can be stopped. It adds one point every 0.01 seconds and moves the animator to
 * that fraction.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Hourglass : MonoBehaviour
{
    #region Fields
    private int percentage;

    public Text progress;
    public Animator hourglass;

    private IEnumerator coroutine;
    #endregion

    #region Custom methods
    private void Start()
    {
        // A speed of zero freezes the animator, so only the Play calls with an explicit normalized
        // time move it.
        hourglass.speed = 0f;
        coroutine = AnimateCoroutine(0);
    }

    private void Animate(int newPercentage)
    {
        // Only a target above the current count restarts the coroutine, and it replaces any run
        // still going. For example, at 30 while heading to 100, pressing 3 makes the count stop at
        // 50.
        if (percentage < newPercentage)
        {
            StopCoroutine(coroutine);
            coroutine = AnimateCoroutine(newPercentage);
            StartCoroutine(coroutine);
        }
    }

    private IEnumerator AnimateCoroutine(int newPercentage)
    {
        while (percentage != newPercentage)
        {
            ++percentage;
            hourglass.Play(0, -1, percentage / 100f);
            progress.text = String.Format("{0} %", percentage);
            yield return new WaitForSeconds(0.01f);
        }
    }
    #endregion

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            StopCoroutine(coroutine);
            coroutine = AnimateCoroutine(0);
            hourglass.Play(0, -1, 0f);
            percentage = 0;
            progress.text = String.Format("{0} %", 0);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            this.Animate(25);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            this.Animate(50);
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            this.Animate(75);
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            this.Animate(100);
        }
    }
}
