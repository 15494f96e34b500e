/*
 * Base for scarab spawners, holding the level controller reference and a point-in-circle test.
 */
using UnityEngine;

public class ScarabController : MonoBehaviour {

    [Space(10)]
    protected Challenge02 _levelController;

    #region Methods

    public void SetControllerReference(Challenge02 levelController)
    {
        _levelController = levelController;
    }

    /// <summary>
    /// Strict test on squared distances: with radius 10, a point offset (6,8) gives 100 &lt; 100,
    /// which is false.
    /// </summary>
    protected bool IsWithinCircle(Vector2 center, float radius, Vector2 point)
    {
        if (Mathf.Pow(point.x - center.x, 2) + Mathf.Pow(point.y - center.y, 2) < Mathf.Pow(radius, 2))
        {
            return true;
        }
        return false;
    }
    #endregion
}
