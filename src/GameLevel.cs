/*
 * Base for game levels: subclasses implement starting, stage advance and game over. IncreaseScore
 * adds to the running score, advances a stage each time _scarabsPerStage points accumulate, and
 * refreshes the UI.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class GameLevel : MonoBehaviour
{
    public UI _UI;

    public int _currentStage = -1;
    protected int _currentScore;
    protected int _scarabsPerStage = 5;
    protected int _stageScore;

    [Tooltip("Blend to this color")]
    public Color greenColor;

    public UnityAction OnGameOver;

    public int GetScore()
    {
        return _currentScore;
    }

    public abstract void StartLevel();

    public abstract void NextStage();

    public abstract void GameOver();

    public virtual void IncreaseScore(int scoreAdded)
    {
        _currentScore += scoreAdded;

        CheckStage(scoreAdded);

        _UI.UpdateScore(_currentScore, greenColor);
    }

    protected void CheckStage(int scoreAdded)
    {
        // E.g. with 5 per stage, adding 4 then 3 makes 7, so NextStage runs and the reset to 0
        // drops the 2 surplus points.
        _stageScore += scoreAdded;
        int stage = _stageScore / _scarabsPerStage;
        if (stage >= 1)
        {
            NextStage();
            _stageScore = 0;
        }
    }

    protected virtual void Awake()
    {
        // Default events
        OnGameOver += _UI.GameEnd;
    }
}
