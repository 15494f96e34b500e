/*
 * Drives a staged difficulty ramp for a level. Each NextStage call advances a stage counter and
 * applies that stage's changes to wheel speeds, fire-trap flame counts, and the inner trap's
 * position and spin. It then picks a random torch colour and copies it to the sprite colour
 * manager. StartLevel triggers the first advance. The scarab controllers get a back-reference in
 * Awake, normal scarabs start spawning in Start, and special scarabs start at stage 1. GameOver is
 * hooked to the player's kill event and reports the final score to the UI, listeners, analytics
 * and the leaderboard.
 */
using UnityEngine;

public class Challenge02 : GameLevel {

	[Space(10)]
	public RotateWheel _smallWheel;
	public RotateWheel _bigWheel;
	public FireTrapController _innerFiretrap;
	public RotateWheel _innerFiretrapRotation;
	public FireTrapController _outerFiretrap;

	public TorchesController _torchController;
	public SpriteColorManager _spriteColorController;

	public NormalScarabController _normalScarabController;
	public SpecialScarabController _specialScarabController;


	public override void StartLevel () {
		NextStage();
	}

	public override void IncreaseScore(int scoreAdded) {
		_currentScore += scoreAdded;
		_UI.UpdateScore(_currentScore, greenColor);
	}

	public override void NextStage () {
		// The counter is incremented before the switch, so case 0 runs only if the counter was -1
		// before this call.
		_currentStage++;
		switch (_currentStage) {
		case 0:
			_smallWheel.ChangeSpeed(-5);
			_bigWheel.ChangeSpeed(5);
			_innerFiretrapRotation._speed = 0;
			// Returns instead of breaking, so this first stage skips the torch and sprite
			// recolouring at the end of the method.
			return;
		case 1:
			_smallWheel.ChangeSpeed(-10);
			_specialScarabController.StartSpawning();
			
			this.MovePosition(_innerFiretrap.transform, Vector3.zero, 5);
			_innerFiretrap.MinFlames = 1;
			_innerFiretrap.MaxFlames = 1;
			_innerFiretrap.OpenFlamesRegularly(5);
			break;
		case 2:
			break;
		case 3:
			//Rotating Inner Trap
			_innerFiretrapRotation._speed = 8;
			break;
		case 4:
			//Set min 1 inner trap
			_innerFiretrap.MinFlames = 1;
			_innerFiretrap.MaxFlames = 2;
			_bigWheel.ChangeSpeed(10);
			break;
		case 5:
			_bigWheel.ChangeSpeed(15);
			_innerFiretrapRotation._speed = 12;
			break;
		case 6:
			_outerFiretrap.MinFlames = 1;
			_outerFiretrap.MaxFlames = 1;
			_outerFiretrap.OpenFlamesRegularly(5);
			break;
		case 7:
			_bigWheel.ChangeSpeed(20);
			break;
		case 8:
			break;
		case 9:
			_outerFiretrap.MaxFlames = 2;
			
			break;
		// Stages past 9 change no difficulty settings, but they still recolour the torches.
		default:
			
			break;
		}

		_torchController.SetRandomColor();
		_spriteColorController.SetColor(_torchController._torchColor);
	}



	public override void GameOver () {
		_UI.GameEndPrepareValues(_currentScore, 2);
		if (OnGameOver != null) {
			OnGameOver();
		}
		GA.WheelOfMisfortune_Finished();
		GA.WheelOfMisfortune_Finished_TimePlayed((int)Time.timeSinceLevelLoad);
		GA.WheelOfMisfortune_Finished_Score(_currentScore);

		LeaderboardController.SubmitScore(LevelName.WheelOfMisfortune, _currentScore);
	}

	protected override void Awake () {
		base.Awake();
		_normalScarabController.SetControllerReference(this);
		_specialScarabController.SetControllerReference(this);
	}

	void Start () {
		GameManager.Instance.Player.GetComponent<PlayerHitPoints>().OnKill += GameOver;
		_normalScarabController.StartSpawning();
	}
}
