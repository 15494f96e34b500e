/*
 * Detaches every band whose line from its end point to the player crosses a swiped segment, and
 * shows a particle effect that follows the pan. Cut projects both swipe points onto the z = 0
 * plane and tests them against the attached bands and the pickup band. StartEffect and EndEffect
 * start and stop a coroutine that moves the effect to the current pan position. Start builds the
 * effect and its enumerator, so it must run before StartEffect is called.
 */
using UnityEngine;
using System.Collections;
using TouchScript.Gestures;

public class BandageCutter : MonoBehaviour {

    #region Public Fields

    public float _unitInFrontOfPhero;
    public GameObject _cutEffectPrefab;

    #endregion

    #region Private Fields
    private Transform _cutParticleSystemTransform;
    private ParticleSystem _cutParticleSystem;
    private IEnumerator _updatePositionCoroutine;
    private BandageManager _bandageMan;
    private Transform _playerTrans;
    private Camera _mainCamera;
    private Transform _mainCameraTransform;
    #endregion

    #region Public Methods

    public void Cut(Vector2 flickStart, Vector2 flickEnd)
    {

        Vector3 playerPosition = new Vector3(_mainCameraTransform.position.x, _mainCameraTransform.position.y, 0);
        Ray ray1 = _mainCamera.ScreenPointToRay(flickStart);
        Vector3 worldPoint1 = ray1.GetPoint((playerPosition.z - ray1.origin.z) / ray1.direction.z);
        worldPoint1.z = 0;
        Ray ray2 = _mainCamera.ScreenPointToRay(flickEnd);
        Vector3 worldPoint2 = ray2.GetPoint((playerPosition.z - ray2.origin.z) / ray2.direction.z);
        worldPoint2.z = 0;
        // GetAttachedBandages returns a copy made by ToArray, so Detach removing bands from the
        // manager's list does not disturb this loop.
        foreach (Bandage bandage in _bandageMan.GetAttachedBandages())
        {
            // A destroyed Unity object compares equal to null, so bands removed before this point
            // are skipped.
            if (bandage == null)
            {
                Debug.LogWarning("Bandage destroyed, next...");
                continue;
            }
            if (FasterLineSegmentIntersection(bandage.EndPointTransform.position, _playerTrans.position, worldPoint1, worldPoint2))
            {
                _bandageMan.Detach(bandage);
            }
        }
        if (_bandageMan.PickupBandage != null && FasterLineSegmentIntersection(_bandageMan.PickupBandage.EndPointTransform.position, _playerTrans.position, worldPoint1, worldPoint2))
        {
            _bandageMan.Detach(_bandageMan.PickupBandage);
        }
    }

    /// <summary>
    /// The same stored enumerator is resumed each time, and Simulate with restart set resets the
    /// particles before Play.
    /// </summary>
    public void StartEffect()
    {        
        StartCoroutine(_updatePositionCoroutine);
        _cutParticleSystem.Simulate(0.00001f, true);
        _cutParticleSystem.Play();
    }

    public void EndEffect()
    {        
        StopCoroutine(_updatePositionCoroutine);
        _cutParticleSystem.Stop();
    }

    private IEnumerator UpdateParticlePosition()
    {
        while (true)
        {
            Vector3 pos = (Vector3)GameManager.Instance.GlobalPanGesture.ScreenPosition;
            // ScreenToWorldPoint takes z as depth from the camera. For example, a camera at z =
            // -10 and _unitInFrontOfPhero = 2 give a depth of 8.
            pos.z = -_mainCameraTransform.position.z - _unitInFrontOfPhero;
            _cutParticleSystemTransform.position = _mainCamera.ScreenToWorldPoint(pos);
            yield return new WaitForFixedUpdate();
        }
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Solves p1 + alpha·(p2 − p1) = p3 + beta·(p4 − p3) and intersects only when both alpha and
    /// beta lie in [0,1]. The numerators are compared with the denominator by sign instead of
    /// dividing. A zero denominator means parallel segments and returns false. Only x and y are
    /// used. For example, (0,0)–(2,0) against (1,-1)–(1,1) gives numerators 2 and 2 over 4: alpha
    /// and beta are 0.5, so it returns true.
    /// </summary>
    static private bool FasterLineSegmentIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
    {
        Vector2 a = p2 - p1;
        Vector2 b = p3 - p4;
        Vector2 c = p1 - p3;

        float alphaNumerator = b.y * c.x - b.x * c.y;
        float denominator = a.y * b.x - a.x * b.y;
        float betaNumerator = a.x * c.y - a.y * c.x;

        bool doIntersect = true;

        if (denominator == 0)
        {
            doIntersect = false;
        }
        else
        {
            if (denominator > 0)
            {
                if (alphaNumerator < 0 || alphaNumerator > denominator)
                {
                    doIntersect = false;
                }
            }
            else if (alphaNumerator > 0 || alphaNumerator < denominator)
            {
                doIntersect = false;
            }

            if (doIntersect && denominator > 0)
            {
                if (betaNumerator < 0 || betaNumerator > denominator)
                {
                    doIntersect = false;
                }
            }
            else if (betaNumerator > 0 || betaNumerator < denominator)
            {
                doIntersect = false;
            }
        }
        return doIntersect;
    }
    #endregion
    #region Unity Methods

    private void Start()
    {
        _mainCamera = Camera.main;
        _mainCameraTransform = _mainCamera.transform;
        var cutEffect = Instantiate(_cutEffectPrefab) as GameObject;
        _cutParticleSystemTransform = cutEffect.transform;
        _cutParticleSystem = cutEffect.GetComponent<ParticleSystem>();
        _updatePositionCoroutine = UpdateParticlePosition();
    }

    /// <summary>
    /// OnEnable runs before Start, so the player transform and manager are set before the effect is
    /// built.
    /// </summary>
    protected void OnEnable()
    {
        _playerTrans = transform;
        _bandageMan = GetComponent<BandageManager>();
    }
    #endregion
}
