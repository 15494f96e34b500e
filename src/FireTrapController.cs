using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FireTrapController : MonoBehaviour {

    public FireTrapBasic[] fireTraps;
    private List<int> flameIndices;
    int _minNumberOfFlames;
    int _maxNumberOfFlames;
    private float _frequency;

    /// <summary>
    /// Lowest number of flames to be shot at one time. Will automatically clamp to values that are 0 or less, and values above the 
    /// number of flames available to shoot.
    /// </summary>
    public int MinFlames
    {
        get { return _minNumberOfFlames;}
        set
        {
            // The upper bound is checked first, so any value above the number of traps is clamped
            // to that number. The setter reads fireTraps, so it must not run before Start fills
            // that array.
            if (fireTraps.Length < value)
            {
                _minNumberOfFlames = fireTraps.Length;
            }
            else if (value < 0)
            {
                _minNumberOfFlames = 0;
            }
            else
            {
                _minNumberOfFlames = value;
            }
        }
    }

    /// <summary>
    /// Higest number of flames to be shot at one time. Will automatically clamp to values that are 0 or less, and values above the 
    /// number of flames available to shoot.
    /// </summary>
    public int MaxFlames
    {
        get { return _maxNumberOfFlames; }
        set
        {
            // These are the same clamps as MinFlames. Nothing here keeps Max at or above Min, so
            // callers must set them in a sensible order.
            if (fireTraps.Length < value)
            {
                _maxNumberOfFlames = fireTraps.Length;
            }
            else if(value < 0)
            {
                _maxNumberOfFlames = 0;
            }
            else
            {
                _maxNumberOfFlames = value;
            }
        }
    }

    #region Coroutines
    public void PauseFlames(float time)
    {
        // This stops the running open/close loop and any earlier pending restart, so a second
        // pause replaces the first instead of stacking a second loop.
        StopAllCoroutines();
        CloseFlames();
        StartCoroutine(RestartFlames(time));
    }

    private IEnumerator RestartFlames(float time)
    {
        yield return new WaitForSeconds(time);
        // This restarts with the last interval passed to OpenFlamesRegularly. If that was never
        // called, _frequency is still 0.
        OpenFlamesRegularly(_frequency);
    }

    public void OpenFlamesRegularly(float timeBetweenFlames)
    {
        StartCoroutine(OpenFlamesRegularlyCoroutine(timeBetweenFlames));
    }

    private IEnumerator OpenFlamesRegularlyCoroutine(float timeBetweenFlames)
    {
        _frequency = timeBetweenFlames;
        // The loop runs until StopAllCoroutines is called. One cycle lasts timeBetweenFlames with
        // flames open, then a fixed 1.5 s closed. For example, an interval of 2 gives a 3.5 s
        // period.
        while (true)
        {
            OpenFlames();
            yield return new WaitForSeconds(timeBetweenFlames);
            CloseFlames();
            yield return new WaitForSeconds(1.5f);
        }
    }

    #endregion

    #region Implicit Back-And-Forth
    public void OpenFlames()
    {
        // The int overload of Random.Range excludes its max, so the +1 makes MaxFlames reachable.
        // A count greater than the number of traps would index past randomIndices, which is why
        // the setters clamp.
        int numOfFlames = Random.Range(_minNumberOfFlames, _maxNumberOfFlames + 1);

        List<int> randomIndices = new List<int>();
        // Shuffling a copy leaves flameIndices in order and picks distinct traps without repeats.
        randomIndices.AddRange(flameIndices);
        randomIndices.Shuffle();

        for (int i = 0; i < numOfFlames; i++)
        {
            fireTraps[randomIndices[i]].Activate();
        }
    }
    public void CloseFlames()
    {
        for (int i = 0; i < fireTraps.Length; i++)
        {
            fireTraps[i].Deactivate();
        }
    }
    #endregion

    #region Unity Methods

    void Start ()
    {
        fireTraps = GetComponentsInChildren<FireTrapBasic>();
        flameIndices = new List<int>();
        for (int i = 0; i < fireTraps.Length; i++)
        {
            flameIndices.Add(i);
        }
        // Both values start at zero, so OpenFlames lights nothing until MinFlames and MaxFlames
        // are set.
        _minNumberOfFlames = 0;
        _maxNumberOfFlames = 0;
        CloseFlames();
    }

    #endregion
}
