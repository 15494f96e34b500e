/*
 * Runs a stage-based level where carts and boxes get harder as stages advance. StartLevel starts
 * cart spawning after 1.5 seconds, lays out the initial boxes and enters stage 0. Each NextStage
 * call bumps the stage index and sets cart speed, spawn gap, small-cart odds, box timer and the
 * scarab target. GameOver stops spawning, then hands the score to the UI, analytics and
 * leaderboard. Awake links box score gains to IncreaseScore and box result submission to game
 * over.
 */
using UnityEngine;
using UnityEngine.UI;

public class Challenge03 : GameLevel {
	
	[Space(10)]
	public CartManager _cartManager;
	public BoxManager _boxManager;
	public CrystalController _crystalController;
	
	public void ResetStages() {
		// Starting at -1 lets the increment in NextStage land on 0, so the stage table restarts at
		// its first case.
		_currentStage = -1;
		_stageScore = 0;
		NextStage();
	}
	
	public override void StartLevel() {
		_cartManager.StartSpawning(1.5f);
		_boxManager.ArrayInitialBoxes();
		NextStage();
	}
	
	
	public override void NextStage () {
		_currentStage++;
		
		Debug.Log("STAGE " + (_currentStage+1));
		
		// STAGE SETUP
		
		switch(_currentStage) {
		// This case returns instead of breaking, so the crystal colour change at the end only
		// happens from stage 1 onward.
		case 0:
			_scarabsPerStage = 6;
			
			_cartManager._speed	= new Range(9, 11);
			_cartManager._spawnFrequency = new Range(3,4);
			_cartManager.SetProbability(CalculateProbability(new Range(0.1f, 0.2f)));
			
			_boxManager._boxTimer = 9;
			
			return;
		case 1:
			_scarabsPerStage = 12;
			
			_cartManager._speed	= new Range(11, 13);
			_cartManager._spawnFrequency = new Range(3, 4);
			_cartManager.SetProbability(CalculateProbability(new Range(0.12f, 0.22f)));
			
			_boxManager._boxTimer = 8;
			
			break;
		case 2:
			_scarabsPerStage = 16;
			
			_cartManager._speed	= new Range(13, 15);
			_cartManager._spawnFrequency = new Range(3, 4);
			_cartManager.SetProbability(CalculateProbability(new Range(0.14f, 0.24f)));
			
			_boxManager._boxTimer = 7;
			
			break;
		case 3:
			_scarabsPerStage = 20;
			
			_cartManager._speed	= new Range(15, 17);
			_cartManager._spawnFrequency = new Range(3, 4);
			_cartManager.SetProbability(CalculateProbability(new Range(0.16f, 0.26f)));
			
			_boxManager._boxTimer = 6;
			
			break;
		case 4:
			_scarabsPerStage = 24;
			
			_cartManager._speed	= new Range(17, 19);
			_cartManager._spawnFrequency = new Range(3, 4);
			_cartManager.SetProbability(CalculateProbability(new Range(0.18f, 0.28f)));
			
			_boxManager._boxTimer = 5;
			
			break;
		// From stage 5 on, _scarabsPerStage and _boxTimer are left alone and keep the stage 4
		// values of 24 and 5.
		case 5:			
			_cartManager._speed	= new Range(19, 21);
			_cartManager._spawnFrequency = new Range(3, 4);
			_cartManager.SetProbability(CalculateProbability(new Range(0.2f, 0.3f)));
			
			break;
		default:        
			
			_cartManager._speed	= new Range(21, 25);
			_cartManager._spawnFrequency = new Range(3, 4);
			_cartManager.SetProbability(CalculateProbability(new Range(0.22f, 0.3f)));
			
			break;			
		}
		
		_crystalController.SetRandomColor();
		
	}
	
	/// <summary>
	/// Picks one small-cart chance inside the range and gives the rest to big carts, e.g. 0.15
	/// drawn from (0.1, 0.2) gives Small 0.15 and Big 0.85.
	/// </summary>
	private Probability CalculateProbability(Range geemies) {
		float probabilityGeemy = Random.Range(geemies.min, geemies.max);
		float probabilityScarabs = (1- probabilityGeemy);
		
		return new Probability (new ElementProbability[] {	new ElementProbability(CartSize.Big, probabilityScarabs),
															new ElementProbability(CartSize.Small, probabilityGeemy)});
	}
	
	public override void GameOver() {
		// Spawning stops first, so no new cart appears during the end screen; OnGameOver then runs
		// the box manager's SubmitResults hooked in Awake.
		_cartManager.StopSpawning();
		_UI.GameEndPrepareValues(_currentScore, 2f);
		if(OnGameOver != null) OnGameOver();
		GA.CrateEscape_Finished();
		GA.CrateEscape_Finished_TimePlayed((int)Time.timeSinceLevelLoad);
		GA.CrateEscape_Finished_Score(_currentScore);
				
		LeaderboardController.SubmitScore(LevelName.CrateEscape, _currentScore);	
	}
	
	
	protected override void Awake () {
		base.Awake();
		
		_boxManager.OnScoreIncrease += IncreaseScore;
		OnGameOver += _boxManager.SubmitResults;
	}

}
