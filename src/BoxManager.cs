/*
 * Runs the box round. It pools Box instances and keeps the boxes still in play in _availableBoxes,
 * with the current one at index 0. It also reacts to each box's floor, cart and attach events,
 * wired in CreateBox. A floor hit costs one of boxesLeft and removes the front box, while a cart
 * hit scores and recycles that same box to spawnPoint. Start must run before ArrayInitialBoxes,
 * since it creates both lists and hooks the bandage events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BoxManager : MonoBehaviour {

    #region Variables
    public Challenge03 _UI;

    public GameObject boxPrefabs;
    public Vector3 spawnPoint;
    public Vector3 boxStartPos;

    public int numOfBoxes;
    public int currentBox;

    public List<Box> _pooledBoxes;
    public List<Box> _availableBoxes;

    public int totalBoxesIn;
    public int boxesInCart;
    public int boxesInSpecialCart;

    public ScoreDelegate OnScoreIncrease;

    public ParticleSystem _effect;

    public int boxesLeft = 3;

    public int _boxTimer = 9;

    public Box _attachedBox;
    #endregion

    public void ArrayInitialBoxes()
    {
        StartCoroutine(ArrayInitialBoxesCoroutine());
    }

    private IEnumerator ArrayInitialBoxesCoroutine()
    {
        // Lays out three boxes 3.5 units apart along x (boxStartPos, +3.5, +7); only the first is
        // made interactable with a timer.
        Vector3 boxSpawnPoint = boxStartPos;
        _availableBoxes.Add(Spawn(boxSpawnPoint));
        _availableBoxes[0].MakeInteractable();
        _availableBoxes[0].SetTimer(_boxTimer);
        yield return new WaitForSeconds(0.1f);
        for (int i = 1; i < 3; i++)
        {
            boxSpawnPoint = boxStartPos + new Vector3((3.5f * i), 0, 0);
            _availableBoxes.Add(Spawn(boxSpawnPoint));
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(1.5f);
        _effect.Play();
    }

    public IEnumerator SpawnAtSpawnPoint(float fadeOutDuration)
    {
        // Fades the front box without deactivating it, then moves it to spawnPoint with a fresh
        // timer.
        Box _box = _availableBoxes[0];
        _availableBoxes[0].FadeOut(fadeOutDuration);
        yield return new WaitForSeconds(fadeOutDuration);
        _box.SpawnAt(spawnPoint);
        _box.MakeInteractable();
        _box.SetTimer(_boxTimer);
    }

    public Box Spawn(Vector3 boxSpawnPoint)
    {
        Box p = GetBox();
        p.SpawnAt(boxSpawnPoint);
        return p;
    }

    #region Object Pool Logic
    private Box CreateBox()
    {
        GameObject boxObject = Instantiate(boxPrefabs) as GameObject;
        Box newBox = boxObject.GetComponent<Box>();

        newBox.OnHitTracks += BoxOnTracks;
        newBox.OnEnterCart += BoxInsideCart;
        newBox.OnAttached += PheroAttachedTo;

        _pooledBoxes.Add(newBox);
        return newBox;
    }

    private Box GetBox()
    {
        // Reuses the first inactive pooled box, such as one hidden by FadeOutDisable; with none
        // free, a new box is instantiated and subscribed.
        for (int i = 0; i < _pooledBoxes.Count; i++)
        {
            if (!_pooledBoxes[i].gameObject.activeInHierarchy)
            {
                _pooledBoxes[i].gameObject.SetActive(true);
                return _pooledBoxes[i];
            }
        }
        return CreateBox();
    }
    #endregion
    public void BoxOnTracks()
    {
        // With boxesLeft at 3, the third floor hit brings it to 0 and ends the game; earlier hits
        // bring the next waiting box to the spawn point.
        boxesLeft--;
        _UI._UI.Combo.Lose();
        _UI.ResetStages();
        _availableBoxes[0].FadeOutDisable(0.5f);
        _availableBoxes.RemoveAt(0);
        if(boxesLeft <= 0)
        {
            _UI._UI.Combo.Lose();
            _UI.GameOver();
        }
        else
        {
            StartCoroutine(SpawnAtSpawnPoint(0.4f));
        }
    }

    public void BoxInsideCart(int score)
    {
        Debug.Log("Box fell inside a cart");
        totalBoxesIn++;
        _UI._UI.Combo.Increase();
        // Points are the cart score times the combo modifier, e.g. 3 × 2 = 6. A score of 3 counts
        // toward boxesInCart and 5 toward boxesInSpecialCart; any other value counts only in
        // totalBoxesIn.
        int pointsEarned = score * ComboPanel.scoreModifier;
        if(score == 3)
        {
            boxesInCart++;
        }
        else if(score == 5)
        {
            boxesInSpecialCart++;
        }
        // The front box isn't removed here, so the same box is faded and returned to spawnPoint.
        StartCoroutine(SpawnAtSpawnPoint(0.4f));
        OnScoreIncrease(pointsEarned);
    }

    public void PheroAttachedTo(Box box)
    {
        _attachedBox = box;
    }

    public void SubmitResults()
    {
        GA.CrateEscape_Stat_BoxesInBigCart(boxesInCart);
        GA.CrateEscape_Stat_BoxesInSmallCart(boxesInSpecialCart);
        GA.CrateEscape_Stat_TotalBoxesDropped(totalBoxesIn);
    }

    public void EnableBandageShooting(Bandage bandage)
    {
        // Detaching a bandage stops the attached box's countdown and allows one bandage again;
        // picking one up sets the allowance back to 0.
        _attachedBox.StopTimer();
        GameManager.Instance.BandageManager._maxBandageCount = 1;
    }

    public void DisableBandageShooting(Bandage bandage)
    {
        GameManager.Instance.BandageManager._maxBandageCount = 0;
    }

    void Start()
    {
        _pooledBoxes = new List<Box>();
        _availableBoxes = new List<Box>();
        GameManager.Instance.BandageManager.OnBandagePickup += DisableBandageShooting;
        GameManager.Instance.BandageManager.OnBandageDetached += EnableBandageShooting;
        _UI._UI.Combo.SetComboRange(5, 10, 15, 25);
    }
}
