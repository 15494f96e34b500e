/*
 * Runs one slingshot level. Each time the player enters a teleporter, Next settles the previous
 * shot, works out the round from the total number of cages hit, picks a cage type, area and motion
 * for that round, and spawns the cage after one second. Awake assigns this controller's private
 * methods as callbacks on the autoshooter, stopper, slingshot handler, teleporters and each
 * spawned cage, so control mostly enters through those callbacks. A hit flag set by CageDestroyed
 * and read by Next decides whether a shot was a miss. A miss costs a life and the combo, and at
 * zero lives the game ends and results go to analytics and the leaderboard.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class LevelController : MonoBehaviour {

    /// <summary>
    /// A new round starts every four cages hit, counting wooden and golden together. Next picks the
    /// highest threshold the hit count has reached, so 13 hits give round 4 and 36 or more give
    /// round 10.
    /// </summary>
    const int ROUND_01_START_THRESHOLD = 0;
    const int ROUND_02_START_THRESHOLD = 4;
    const int ROUND_03_START_THRESHOLD = 8;
    const int ROUND_04_START_THRESHOLD = 12;
    const int ROUND_05_START_THRESHOLD = 16;
    const int ROUND_06_START_THRESHOLD = 20;
    const int ROUND_07_START_THRESHOLD = 24;
    const int ROUND_08_START_THRESHOLD = 28;
    const int ROUND_09_START_THRESHOLD = 32;
    const int ROUND_10_START_THRESHOLD = 36;

    /// <summary>
    /// On a hit these values are multiplied by the combo modifier. They are also passed to each
    /// cage as its scarab count, and the wooden value sets how many preview points each spawn
    /// removes.
    /// </summary>
    const int POINTS_FOR_WOODEN_CAGE = 3;
    const int POINTS_FOR_GOLDEN_CAGE = 5;
    /// <summary>
    /// Shots before this number never spawn a golden cage. This shot always does, because its gold
    /// threshold of 100 is compared against a roll of 1 to 100.
    /// </summary>
    const int TUTORIAL_GOLD_CAGE_SHOT_NUMBER = 4;
    const int MAX_LIVES = 3;

    public GameObject _cagePrefab;
    public Transform _pole1;
    public Transform _pole2;

    public CrystalController _scriptCrystalController;

    public Image _imgLives;

    // Scripts and maintainance variables
    BandageAutoShooter _scriptBandageAutoShooter;
    BandageManager _scriptBandageManager;
    CameraSlingShotController _scriptCameraSlingShotController;
    PheroStopper _scriptPheroStopper;
    SlingshotHandler _scriptSlingshotHandler;
    NoReturnController _scriptNoReturnTrigger;
    FallinBoulderScript _scriptFallingBoulder;
    Rigidbody _playerRigibody;
    UI _UIScript;

    //Level stats
    int _lives = 1;
    /// <summary>
    /// Spawn bounds are set in Awake from the CageSpawnArea transform. They are shrunk by half a
    /// cage on every side, so a cage centred anywhere inside them stays within the area.
    /// </summary>
    float _xMin;
    float _xMax;
    float _xMid;
    float _yMin;
    float _yMax;
    float _yMid;
    float _halfCageWidth = 2.5f;
    float _halfCageHeight = 2.5f;

    /// <summary>
    /// SubmitScores reports these statistics, and the wooden and golden hit counts together also
    /// choose the round.
    /// </summary>
    int _counterWoodenCagesHit = 0;
    int _counterGoldenCagesHit = 0;
    int _counterCagesMissed = 0;
    /// <summary>
    /// The round from the previous call of Next is kept so that a round change raises difficulty
    /// and recolours the crystal exactly once.
    /// </summary>
    int _roundNumber = 1;
    int _roundNumberWas = 1;
    /// <summary>
    /// Range for the random gold threshold from shot five on. Integer Random.Range excludes the
    /// maximum, so the threshold starts at 10 to 14 percent, and the maximum grows by one on each
    /// round change.
    /// </summary>
    int _goldCageThresholdRangeMin = 10;
    int _goldCageThresholdRangeMax = 15;
    int _score;

    int _shotNumber = 0;
    /// <summary>
    /// CageDestroyed sets this flag and Next clears it. If it is still false when Next runs, the
    /// last cage counts as missed.
    /// </summary>
    bool _cageHit = false;
    bool _isPheroStopped = false;
    /// <summary>
    /// Set when slinging starts, so a running CheckAttachedBandages loop exits on its next pass.
    /// </summary>
    bool _stopCheckingBandages = false;
    GameObject _spawnedCageRef;

    int _goldCageThreshold;

    // Use this for initialization
    protected void Awake() {

        // The UI is found by object name, and the UI calls later in this class rely on it being
        // found.
        _UIScript = GameObject.Find("UI").GetComponent<UI>();

        // Finding scripts
        _scriptBandageAutoShooter = gameObject.FindChild("BandageAutoShooter").GetComponent<BandageAutoShooter>();
        // Callbacks are assigned with =, not added with +=, so each of these components reports
        // only to this controller.
        _scriptBandageAutoShooter.ActionAutoAttachBandages = PheroEnteredAutoShooter;
        _scriptBandageManager = GameManager.Instance.Player.GetComponent<BandageManager>();
        _scriptNoReturnTrigger = gameObject.FindChild("NoReturnTrigger").GetComponent<NoReturnController>();
        _scriptPheroStopper = gameObject.FindChild("PheroStopper").GetComponent<PheroStopper>();
        _scriptPheroStopper.ActionPheroEnteredStopper = StopPhero;
        _scriptSlingshotHandler = GameManager.Instance.Player.GetComponent<SlingshotHandler>();
        _scriptSlingshotHandler.ActionSlingingStart = SlingingStarted;
        _scriptCameraSlingShotController = gameObject.FindChild("CameraSlingShotController").GetComponent<CameraSlingShotController>();
        _scriptFallingBoulder = gameObject.FindChild("CaveHoleFallingBoulder").GetComponent<FallinBoulderScript>();
        _playerRigibody = GameManager.Instance.Player.GetComponent<Rigidbody>();
        foreach (GameObject teleporter in GameObject.FindGameObjectsWithTag("Teleporter")) {
            teleporter.GetComponent<TeleporterScript>().ActionTeleporterEntered = TeleporterEntered;
        }

        // Player controls start disabled. The start and resume buttons re-enable only the
        // slingshot, and the pause button disables it.
        GameManager.Instance.ActionManager.EnableActions(false);
        _playerRigibody.gameObject.GetComponent<BandageCutter>().enabled = false;
        _playerRigibody.gameObject.GetComponent<TouchScript.Gestures.PanGesture>().enabled = false;

        _UIScript.AddEventToButton(_UIScript._btnStart, ActionManagerEnableSlingShot);
        _UIScript.AddEventToButton(_UIScript._btnPause, ActionManagerDisableSlingShot);
        _UIScript.AddEventToButton(_UIScript._btnResume, ActionManagerEnableSlingShot);

        // Make sling shot trigger area bigger so that it works even during ground levels
        foreach (SphereCollider col in _playerRigibody.gameObject.GetComponents<SphereCollider>()) {
            // Only trigger spheres are enlarged, so solid colliders and physical contact stay
            // unchanged.
            if (col.isTrigger) {
                col.radius = 12;
            }
        }

        //Calculate ranges via cage spawn area transform
        Transform cageSpawnAreaTrans = gameObject.FindChild("CageSpawnArea").transform;
        // The marker is hidden and used only for its position and scale. Example: x 0 and scale 20
        // give _xMin -7.5 and _xMax 7.5 once the 2.5 half width is applied.
        cageSpawnAreaTrans.GetComponent<Renderer>().enabled = false;
        _xMid = cageSpawnAreaTrans.position.x;
        _yMid = cageSpawnAreaTrans.position.y;
        _xMin = _xMid - 0.5f * cageSpawnAreaTrans.localScale.x + _halfCageWidth;
        _xMax = _xMid + 0.5f * cageSpawnAreaTrans.localScale.x - _halfCageWidth;
        _yMin = _yMid - 0.5f * cageSpawnAreaTrans.localScale.y + _halfCageHeight;
        _yMax = _yMid + 0.5f * cageSpawnAreaTrans.localScale.y - _halfCageHeight;

        // The lives bar is drawn from the starting single life, which fills a third of it.
        SetLives(_lives);
    }

    public void ActionManagerEnableSlingShot() {
        GameManager.Instance.ActionManager.EnableSlingShot(true);
    }

    public void ActionManagerDisableSlingShot() {
        GameManager.Instance.ActionManager.EnableSlingShot(false);
    }

    public void SetLives(int lives) {
        // The fill runs from 0 to 1, so two lives give about 0.67. CageDestroyed clamps lives to
        // three before calling this.
        _imgLives.fillAmount = lives / (float)MAX_LIVES;
    }

    void Start() {

        _counterWoodenCagesHit = 0;
        _counterGoldenCagesHit = 0;
        _counterCagesMissed = 0;

        if (_UIScript != null)
        {
            _UIScript._txtCurrentScore.text = _score.ToString();
            _UIScript._txtCountdown.text = _lives.ToString();
            _UIScript.Combo.SetComboRange(5, 10, 15, ROUND_06_START_THRESHOLD);
        }

        // Marking the cage as hit lets the first call of Next spawn a cage without counting a miss
        // or taking a life.
        _cageHit = true;
        Next();
    }

    void PheroEnteredAutoShooter() {
        // Returns early when both bandages are already attached, so the camera zooms out only when
        // there is something to shoot.
        if (_scriptBandageManager.GetAttachedBandages().Length == 2) return; // Don't need both bandages
        _scriptCameraSlingShotController.CameraZoomOut();
        StartCoroutine(CheckAttachedBandages());
    }

    IEnumerator CheckAttachedBandages() {
        // Clearing the flag here means any stop requested before this coroutine starts is ignored.
        _stopCheckingBandages = false;
        // Fires at both poles, given as screen points, every half second until two bandages are
        // attached or slinging starts.
        while (_scriptBandageManager.GetAttachedBandages().Length < 2) {
            if (_stopCheckingBandages) yield break;
            _scriptBandageManager.ShootNewBandage(GameManager.Instance.MainGameCamera.WorldToScreenPoint(_pole1.position));
            _scriptBandageManager.ShootNewBandage(GameManager.Instance.MainGameCamera.WorldToScreenPoint(_pole2.position));
            yield return new WaitForSeconds(0.5f);
        }
    }

    void StopPhero() {
        // Adds 10 to the player's drag. SlingingStarted removes the same 10 only while
        // _isPheroStopped is set, so drag returns to its earlier value. The stopper is switched
        // off so it fires once per shot, until Next re-enables it.
        _playerRigibody.drag = _playerRigibody.drag + 10;
        _isPheroStopped = true;
        _scriptPheroStopper.DisableStopper();
    }

    void SlingingStarted() {
        if (_isPheroStopped) {
            _playerRigibody.drag = _playerRigibody.drag - 10;
            _isPheroStopped = false;
        }

        // Ends the bandage loop, then waits for the release before zooming the camera back in.
        _stopCheckingBandages = true;
        StartCoroutine(WaitForPheroRelease());
    }

    IEnumerator WaitForPheroRelease() {
        // Checks every 0.1 seconds while the player is still being slung.
        while (_scriptSlingshotHandler.IsSlinging) {
            yield return new WaitForSeconds(0.1f);
        }
        _scriptCameraSlingShotController.CameraZoomIn();
    }

    void CageDestroyed(CageType cageType) {
        // The combo is increased before the modifier is read, so this hit already scores at the
        // raised multiplier. Example: with a modifier of 2, a wooden cage adds 6 and a golden one
        // adds 10.
        _UIScript.Combo.Increase();
        int scoreModifier = ComboPanel.scoreModifier;

        switch (cageType) {
            case CageType.WoodCage:
                _score = _score + (POINTS_FOR_WOODEN_CAGE*scoreModifier);
                _counterWoodenCagesHit++;
                break;
            case CageType.GoldCage:
                _counterGoldenCagesHit++;
                _score = _score +  (POINTS_FOR_GOLDEN_CAGE * scoreModifier);
                // A golden cage adds a life. Above three, the count is clamped back to three and
                // the lives bar is left unchanged.
                _lives = _lives + 1;
                if (_lives <= MAX_LIVES) {
                    if (_UIScript != null) {
                        SetLives(_lives);                      
                    }   
                }
                else {
                    _lives = MAX_LIVES;
                }
                break;
            default:
                break;
        }
        // Marks the shot as a hit so the next call of Next does not take a life.
        _cageHit = true;

        if (_UIScript != null) {
            _UIScript.UpdateScore(_score, Color.green);
        }
    }

    void TeleporterEntered() {
        // Entering any teleporter ends the current shot by calling Next.
        _scriptSlingshotHandler._releaseSound.Stop();
        Next();
    }

    void Next() {
        // Every shot reopens the path: the no-return blocker is switched off and the stopper is
        // switched back on.
        _scriptNoReturnTrigger.DectivateBlockerCollider();
        _scriptPheroStopper.EnableStopper();

        // A shot with no cage hit loses the combo and a life. The old cage is destroyed before a
        // new one is spawned.
        if (!_cageHit) {
            _UIScript.Combo.Lose();
            _counterCagesMissed++;
            _lives = _lives - 1;
            if (_UIScript != null) {
                SetLives(_lives);
                _UIScript.FlashWarning();
            }

            if (_spawnedCageRef != null) {
                Destroy(_spawnedCageRef); // Cage might have moved from current position
            }

            // At zero lives the game ends and no new cage is spawned.
            if (_lives <= 0) {
                GameEnd();
                return;
            }
        }

        _cageHit = false;

        // Crystal Change
        _roundNumberWas = _roundNumber;
        // Only cages hit raise the round, not score, so misses never lower it. Example: 21 hits
        // give round 6.
        var tempScore = _counterWoodenCagesHit + _counterGoldenCagesHit;
        if (tempScore >= ROUND_10_START_THRESHOLD) {
            _roundNumber = 10;
        } else if (tempScore >= ROUND_09_START_THRESHOLD) {
            _roundNumber = 9;
        } else if (tempScore >= ROUND_08_START_THRESHOLD) {
            _roundNumber = 8;
        } else if (tempScore >= ROUND_07_START_THRESHOLD) {
            _roundNumber = 7;
        } else if (tempScore >= ROUND_06_START_THRESHOLD) {
            _roundNumber = 6;
        } else if (tempScore >= ROUND_05_START_THRESHOLD) {
            _roundNumber = 5;
        } else if (tempScore >= ROUND_04_START_THRESHOLD) {
            _roundNumber = 4;
        } else if (tempScore >= ROUND_03_START_THRESHOLD) {
            _roundNumber = 3;
        } else if (tempScore >= ROUND_02_START_THRESHOLD) {
            _roundNumber = 2;
        } else if (tempScore >= ROUND_01_START_THRESHOLD) {
            _roundNumber = 1;
        } else {
            _roundNumber = 1;
        }

        bool roundChanged = _roundNumber != _roundNumberWas;
        // The gold threshold maximum rises by one on each round change, which widens the random
        // range.
        if (roundChanged) { // Increase difficulty every now and then
            _goldCageThresholdRangeMax = _goldCageThresholdRangeMax + 1;
        }

        // The shot count drives the tutorial. Shots 1 to 3 get threshold 0 and never spawn gold,
        // shot 4 gets 100 and always does, and later shots roll between the minimum and maximum.
        _shotNumber++;
        if (_shotNumber < TUTORIAL_GOLD_CAGE_SHOT_NUMBER) {
            _goldCageThreshold = 0;
        } else if (_shotNumber == TUTORIAL_GOLD_CAGE_SHOT_NUMBER) {
            _goldCageThreshold = 100;
        } else {
            _goldCageThreshold = UnityEngine.Random.Range(_goldCageThresholdRangeMin, _goldCageThresholdRangeMax);
        }

        // Instantiate new Cage
        CageParams cp = new CageParams();

        // Rounds 2 and 3 spawn still cages, round 4 moves them vertically and round 5
        // horizontally. Rounds 6 and 7 move them diagonally at speeds 5 and 8. Rounds 8 to 10 pick
        // a random speed per axis and enable the falling boulder trap. Rounds 2 to 9 pass quadrant
        // 9, which uses the whole area; only round 10 picks a random quadrant.
        if (_roundNumber == 10) {
            _scriptSlingshotHandler._showPreviewTrajectory = true;
            ReduceTrajectorySize();
            // Random.Range(1, 101) returns 1 to 100, so the threshold works as a percentage chance
            // of gold.
            cp.type = UnityEngine.Random.Range(1, 101) <= _goldCageThreshold ? CageType.GoldCage : CageType.WoodCage;
            SetCageQuadrantAndPosition(ref cp);
            // Each axis gets an integer speed from 8 to 11 with a random sign.
            cp.velocity = new Vector3(GetPlusOrMinusOne() * UnityEngine.Random.Range(8, 12), GetPlusOrMinusOne() * UnityEngine.Random.Range(8, 12), 0);
            _scriptFallingBoulder.EnableTrap(true, true);
        } else if (_roundNumber == 9) {
            _scriptSlingshotHandler._showPreviewTrajectory = true;
            ReduceTrajectorySize();
            cp.type = UnityEngine.Random.Range(1, 101) <= _goldCageThreshold ? CageType.GoldCage : CageType.WoodCage;
            SetCageQuadrantAndPosition(ref cp, 9);
            cp.velocity = new Vector3(GetPlusOrMinusOne() * UnityEngine.Random.Range(8, 12), GetPlusOrMinusOne() * UnityEngine.Random.Range(8, 12), 0);
            _scriptFallingBoulder.EnableTrap(true, true);
        } else if (_roundNumber == 8) {
            _scriptSlingshotHandler._showPreviewTrajectory = true;
            ReduceTrajectorySize();
            cp.type = UnityEngine.Random.Range(1, 101) <= _goldCageThreshold ? CageType.GoldCage : CageType.WoodCage;
            SetCageQuadrantAndPosition(ref cp, 9);
            cp.velocity = new Vector3(GetPlusOrMinusOne() * UnityEngine.Random.Range(6, 10), GetPlusOrMinusOne() * UnityEngine.Random.Range(6, 10), 0);
            _scriptFallingBoulder.EnableTrap(true, false);
        } else if (_roundNumber == 7) {
            _scriptSlingshotHandler._showPreviewTrajectory = true;
            ReduceTrajectorySize();
            cp.type = UnityEngine.Random.Range(1, 101) <= _goldCageThreshold ? CageType.GoldCage : CageType.WoodCage;
            SetCageQuadrantAndPosition(ref cp, 9);
            cp.velocity = new Vector3(GetPlusOrMinusOne(), GetPlusOrMinusOne(), 0) * 8f;
            _scriptFallingBoulder.EnableTrap(false, false);
        } else if (_roundNumber == 6) {
            _scriptSlingshotHandler._showPreviewTrajectory = true;
            ReduceTrajectorySize();
            cp.type = UnityEngine.Random.Range(1, 101) <= _goldCageThreshold ? CageType.GoldCage : CageType.WoodCage;
            SetCageQuadrantAndPosition(ref cp, 9);
            cp.velocity = new Vector3(GetPlusOrMinusOne(), GetPlusOrMinusOne(), 0) * 5f;
            _scriptFallingBoulder.EnableTrap(false, false);
        } else if (_roundNumber == 5) {
            _scriptSlingshotHandler._showPreviewTrajectory = true;
            ReduceTrajectorySize();
            cp.type = UnityEngine.Random.Range(1, 101) <= _goldCageThreshold ? CageType.GoldCage : CageType.WoodCage;
            SetCageQuadrantAndPosition(ref cp, 9);
            cp.velocity = new Vector3(GetPlusOrMinusOne(), 0, 0) * 5f;
            _scriptFallingBoulder.EnableTrap(false, false);
        } else if (_roundNumber == 4) {
            _scriptSlingshotHandler._showPreviewTrajectory = true;
            ReduceTrajectorySize();
            cp.type = UnityEngine.Random.Range(1, 101) <= _goldCageThreshold ? CageType.GoldCage : CageType.WoodCage;
            SetCageQuadrantAndPosition(ref cp, 9);
            cp.velocity = new Vector3(0, GetPlusOrMinusOne(), 0) * 5f;
            _scriptFallingBoulder.EnableTrap(false, false);
        } else if (_roundNumber == 3) {
            _scriptSlingshotHandler._showPreviewTrajectory = true;
            ReduceTrajectorySize();
            cp.type = UnityEngine.Random.Range(1, 101) <= _goldCageThreshold ? CageType.GoldCage : CageType.WoodCage;
            SetCageQuadrantAndPosition(ref cp, 9);
            cp.velocity = Vector3.zero;
            _scriptFallingBoulder.EnableTrap(false, false);
        } else if (_roundNumber == 2) {
            _scriptSlingshotHandler._showPreviewTrajectory = true;
            ReduceTrajectorySize();
            cp.type = UnityEngine.Random.Range(1, 101) <= _goldCageThreshold ? CageType.GoldCage : CageType.WoodCage;
            SetCageQuadrantAndPosition(ref cp, 9);
            cp.velocity = Vector3.zero;
            _scriptFallingBoulder.EnableTrap(false, false);
        } else if (_roundNumber == 1 && _score != 0) {
            _scriptSlingshotHandler._showPreviewTrajectory = true;
            ReduceTrajectorySize();
            cp.type = UnityEngine.Random.Range(1, 101) <= _goldCageThreshold ? CageType.GoldCage : CageType.WoodCage;
            cp.minX = _xMin;
            cp.maxX = _xMax;
            cp.minY = _yMin;
            cp.maxY = _yMax;
            cp.position = new Vector3(_xMin, UnityEngine.Random.Range(_yMin, _yMax), 0);
            cp.velocity = Vector3.zero;
            _scriptFallingBoulder.EnableTrap(false, false);
        } else if (_roundNumber == 1 && _score == 0) {
            _scriptSlingshotHandler._showPreviewTrajectory = true;
            _scriptSlingshotHandler._trajectoryPoints = 20 ;
            cp.type = CageType.WoodCage;
            cp.minX = _xMin;
            cp.maxX = _xMax;
            cp.minY = _yMin;
            cp.maxY = _yMax;
            cp.position = new Vector3(_xMin, _yMid, 0);
            cp.velocity = Vector3.zero;
            _scriptFallingBoulder.EnableTrap(false, false);
        }

        // The crystal colour changes only when this call changed the round.
        if (roundChanged) {
            _scriptCrystalController.SetRandomColor();
        }

        // The scarab count given to the cage equals the base points for its type, before the combo
        // is applied.
        switch (cp.type) {
            case CageType.WoodCage:
                cp.scarabs = POINTS_FOR_WOODEN_CAGE;
                break;
            case CageType.GoldCage:
                cp.scarabs = POINTS_FOR_GOLDEN_CAGE;
                break;
            default:
                cp.scarabs = 0;
                break;
        }
        cp.allowExtraLife = false;
        // Only a golden cage spawned while below maximum lives may grant an extra life.
        if (cp.type == CageType.GoldCage && _lives < MAX_LIVES) {
            cp.allowExtraLife = true;
        }

        // The cage appears after one second, and only then is its reference replaced.
        StartCoroutine(InstantiateCage(cp, 1f));
    }

    void ReduceTrajectorySize() {
        // Each spawn removes three preview points, clamped at zero. Starting from 20, the sequence
        // is 17, 14, 11, 8, 5, 2, then 0.
        _scriptSlingshotHandler._trajectoryPoints = _scriptSlingshotHandler._trajectoryPoints - POINTS_FOR_WOODEN_CAGE;
        if (_scriptSlingshotHandler._trajectoryPoints < 0) {
            _scriptSlingshotHandler._trajectoryPoints = 0;
        }
    }

    void SetCageQuadrantAndPosition(ref CageParams cp, int? quadrantNumber = null) {
        if (quadrantNumber == null) {
            // With no quadrant given, a number from 1 to 9 is chosen, because the integer maximum
            // is excluded.
            quadrantNumber = UnityEngine.Random.Range(1, 10);
        }
        Debug.Log("quadrantNumber = " + quadrantNumber);
        if (quadrantNumber != null) {
            // Cases 1 to 4 are the top-left, top-right, bottom-left and bottom-right corners.
            // Cases 5 and 6 are the top and bottom halves, 7 and 8 the left and right halves, and
            // any other value the full area.
            switch (quadrantNumber) {
                case 1:
                    cp.minX = _xMin;
                    cp.maxX = _xMid;
                    cp.minY = _yMid;
                    cp.maxY = _yMax;
                    break;
                case 2:
                    cp.minX = _xMid;
                    cp.maxX = _xMax;
                    cp.minY = _yMid;
                    cp.maxY = _yMax;
                    break;
                case 3:
                    cp.minX = _xMin;
                    cp.maxX = _xMid;
                    cp.minY = _yMin;
                    cp.maxY = _yMid;
                    break;
                case 4:
                    cp.minX = _xMid;
                    cp.maxX = _xMax;
                    cp.minY = _yMin;
                    cp.maxY = _yMid;
                    break;
                case 5:
                    cp.minX = _xMin;
                    cp.maxX = _xMax;
                    cp.minY = _yMid;
                    cp.maxY = _yMax;
                    break;
                case 6:
                    cp.minX = _xMin;
                    cp.maxX = _xMax;
                    cp.minY = _yMin;
                    cp.maxY = _yMid;
                    break;
                case 7:
                    cp.minX = _xMin;
                    cp.maxX = _xMid;
                    cp.minY = _yMin;
                    cp.maxY = _yMax;
                    break;
                case 8:
                    cp.minX = _xMid;
                    cp.maxX = _xMax;
                    cp.minY = _yMin;
                    cp.maxY = _yMax;
                    break;
                default:
                    cp.minX = _xMin;
                    cp.maxX = _xMax;
                    cp.minY = _yMin;
                    cp.maxY = _yMax;
                    break;
            }
        } else {
            cp.minX = _xMin;
            cp.maxX = _xMax;
            cp.minY = _yMin;
            cp.maxY = _yMax;
        }


        // The position is drawn uniformly within the chosen bounds, which are also stored on the
        // parameters.
        cp.position = new Vector3(UnityEngine.Random.Range(cp.minX, cp.maxX), UnityEngine.Random.Range(cp.minY, cp.maxY), 0);
    }

    IEnumerator InstantiateCage(CageParams cageParams, float delayBeforeInstatiation) {
        yield return new WaitForSeconds(delayBeforeInstatiation);

        // The reference is overwritten, so a miss can destroy only the latest cage.
        _spawnedCageRef = Instantiate(_cagePrefab) as GameObject;
        _spawnedCageRef.GetComponent<CageScript>().Initialise(cageParams);
        // The destroy callback is set after Initialise and sends hits back to CageDestroyed.
        _spawnedCageRef.GetComponent<CageScript>().ActionCageDestroyed = CageDestroyed;
    }

    float GetPlusOrMinusOne() {
        // Random.Range(0, 2) returns 0 or 1, which maps to -1 or +1.
        float plusOrMinusOne = UnityEngine.Random.Range(0, 2) * 2 - 1;
        return plusOrMinusOne;
    }

    void GameEnd() {
        // Making the body kinematic freezes the player before the end screen is shown and the
        // results are submitted.
        _playerRigibody.isKinematic = true;
        _UIScript.GameEndPrepareValues(_score, 2f);
        _UIScript.GameEnd();
        SubmitScores();
        LeaderboardController.SubmitScore(LevelName.BungeeBlast, _score);
    }

    void SubmitScores() {
        // Reports completion, whole seconds since the level loaded, the score and the per-cage
        // counters. The shot total equals the number of cages spawned.
        GA.BungeeBlast_Finished();
        GA.BungeeBlast_Finished_TimePlayed((int)Time.timeSinceLevelLoad);
        GA.BungeeBlast_Finished_Score(_score);
        GA.BungeeBlast_Stat_WoodenCagesHit(_counterWoodenCagesHit);
        GA.BungeeBlast_Stat_GoldenCagesHit(_counterGoldenCagesHit);
        GA.BungeeBlast_Stat_MissedCages(_counterCagesMissed);
        GA.BungeeBlast_Stat_TotalShotsFired(_shotNumber);
    }
}
