/*
 * Runs a time-attack level in which a countdown loses one second each second and score changes add
 * or remove seconds. Each NextStage call retunes the spawn manager's timeouts, frequency and
 * creature odds. When the timer reaches zero, GameOver stops all coroutines, notifies listeners
 * and submits the score.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// TIME_ATTACK : In this level the player must smash as many creatures as possible before times running out
/// </summary>
public class Challenge01 : GameLevel
{
	public Color redColor;

	[Space(10)]
	public int _timeRemaining = 15;
	public AudioSource _tick;

	public TorchesController _torchController;
	public SpawnpointManager _spawnpointManager;

	public override void StartLevel()
	{
		//-- Start coroutine with a small delay so everything is actually set before the UI is updated --//
		StartCoroutine( TimerCoroutine(1));
		_spawnpointManager.StartSpawning(1);
		// Called here so the stage 0 spawn settings apply; case 0 is reached only if _currentStage
		// was -1 before the call.
		NextStage();
	}

	private IEnumerator TimerCoroutine(float delay)
	{
		// Shows the starting value before the first wait, then removes one second each second.
		// Below 4 seconds (3, 2, 1) each tick flashes red and plays the tick sound.
		UpdateUITimeText();
		yield return new WaitForSeconds( delay );
		
		while(true)
		{
			AddSecondsToTimer( -1 );

			if(_timeRemaining < 4)
			{
				_UI.FlashCoundown(redColor);
				_tick.Play();
			}

			yield return new WaitForSeconds(1);
		}
	}

	public void AddSecondsToTimer( int seconds )
	{
		_timeRemaining += seconds;
		// Reaching zero ends the game, and GameOver's StopAllCoroutines ends TimerCoroutine's
		// loop.
		if(_timeRemaining <= 0)
		{
			GameOver();
		}
		
		UpdateUITimeText();
	}

	public void UpdateUITimeText()
	{	
		// Formats as minutes and seconds, so 75 seconds becomes 01:15.
		TimeSpan timeSpan = TimeSpan.FromSeconds( _timeRemaining );
		_UI.UpdateCountdown(string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds));
	}

	public override void NextStage()
	{
		_currentStage++;

		// Stages 0 to 5 shorten timeouts and shift the odds, while later stages reuse one fixed
		// setting without raising _scarabsPerStage. Case 0 returns early, so only later stages
		// change the torch colour.
		switch(_currentStage)
		{
			//-- Stage 1 --//
			case 0:
			_scarabsPerStage = 5;
			_spawnpointManager.SetTimeout(new Range(1.9f, 2.4f));
			_spawnpointManager._spawnFrequency = new Range(0.1f, 0.5f);
			_spawnpointManager.SetProbability(CalculateProbability(new Range(0.1f,0.2f), new Range(0,0.05f)));
			return;
			
			//-- Stage 2 --//
			case 1:
			_scarabsPerStage += 1;
			_spawnpointManager.SetTimeout(new Range(1.7f, 2.2f));
			_spawnpointManager._spawnFrequency = new Range(0.15f, 0.5f);
			_spawnpointManager.SetProbability(CalculateProbability(new Range(0.09f,0.19f), new Range(0.1f,0.2f)));
			break;
			
			//-- Stage 3 --//
			case 2:
			_scarabsPerStage += 1;
			_spawnpointManager.SetTimeout(new Range(1.5f, 2f));
			_spawnpointManager._spawnFrequency = new Range(0.15f, 0.5f);
			_spawnpointManager.SetProbability(CalculateProbability(new Range(0.08f,0.18f), new Range(0.11f,0.22f)));
			break;
			
			//-- Stage 4 --//
			case 3:
			_scarabsPerStage += 1;
			_spawnpointManager.SetTimeout(new Range(1.3f, 1.8f));
			_spawnpointManager._spawnFrequency = new Range(0.15f, 0.5f);
			_spawnpointManager.SetProbability(CalculateProbability(new Range(0.07f,0.17f), new Range(0.12f,0.24f)));
			break;

			//-- Stage 5 --//
			case 4:
			_scarabsPerStage += 1;
			_spawnpointManager.SetTimeout(new Range(1.1f, 1.6f));
			_spawnpointManager._spawnFrequency = new Range(0.18f, 0.5f);
			_spawnpointManager.SetProbability(CalculateProbability(new Range(0.06f,0.16f), new Range(0.13f,0.26f)));
			break;

			//-- Stage 6 --//
			case 5:
			_scarabsPerStage += 1;
			_spawnpointManager.SetTimeout(new Range(1f, 1.4f));
			_spawnpointManager._spawnFrequency = new Range(0.18f, 0.5f);
			_spawnpointManager.SetProbability(CalculateProbability(new Range(0.05f,0.15f), new Range(0.14f,0.28f)));
			break;

			default:
			_spawnpointManager.SetTimeout(new Range(0.9f, 1.2f));
			_spawnpointManager._spawnFrequency = new Range(0.18f, 0.5f);
			_spawnpointManager.SetProbability(CalculateProbability(new Range(0.05f,0.15f), new Range(0.15f,0.3f)));
			break;
		}
		
		_torchController.SetRandomColor();
	}

	private Probability CalculateProbability( Range scoripion, Range geemies)
	{
		// The snake gets whatever the other two leave: scorpion 0.1 and geemies 0.05 give snake
		// 0.85.
		float scorpionRate = UnityEngine.Random.Range( scoripion.min, scoripion.max );
		float geemiesRate = UnityEngine.Random.Range( geemies.min, geemies.max );
		float snakeRate = 1 - scorpionRate - geemiesRate;

		return new Probability( 	
			new ElementProbability(CreatureType.Snake, snakeRate),
			new ElementProbability(CreatureType.Scorpion, scorpionRate),
			new ElementProbability(CreatureType.Geemy1, geemiesRate)
			);
	}
	 
	public override void IncreaseScore (int scoreAdded)
	{
		//-- If missed friend or enemy --//
		if( scoreAdded <= 0 )
		{
			_UI.FlashScore(redColor);
			_UI.FlashCoundown(redColor);
			_UI.FlashWarning();
			_UI.Combo.Lose();
		}
		else
		{
			// The combo is raised before scoreModifier is read, so 10 points with a modifier of 3
			// adds 30.
			_UI.Combo.Increase();

			int fixedScore = scoreAdded * ComboPanel.scoreModifier;
			_currentScore += fixedScore;
			
			CheckStage(fixedScore);
			_UI.UpdateScore( _currentScore, greenColor );
			_UI.FlashCoundown(greenColor);
		}

		// The timer takes the unmultiplied value, so a miss of -2 removes two seconds and the
		// combo multiplier never adds time.
		AddSecondsToTimer(scoreAdded);
	}

	public override void GameOver()
	{
		// Stopping coroutines first halts the countdown ticks.
		StopAllCoroutines();

		_UI.GameEndPrepareValues(_currentScore, 2);
		if( OnGameOver != null )
			OnGameOver();

		_UI.Combo.Lose();

		GA.SnakeSmash_Finished();
		GA.SnakeSmash_Finished_TimePlayed( (int)Time.timeSinceLevelLoad );
		GA.SnakeSmash_Finished_Score( _currentScore );

		LeaderboardController.SubmitScore( LevelName.SnakeSmash, _currentScore );
	}

	public void Start()
	{
		// Subscribes this level to the spawn manager's miss and score events, and passes the combo
		// thresholds 5, 20, 50 and 100.
		_spawnpointManager.OnMissEnemy += _UI.Combo.Lose; 
		_spawnpointManager.OnIncreaseScore += this.IncreaseScore;

		_UI.Combo.SetComboRange(5, 20, 50, 100);

		OnGameOver += _spawnpointManager.GameOver;
	}
}
