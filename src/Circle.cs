/*
 * Builds a ring of prefab instances as children of this object. DrawCircle clears the existing
 * children, then places _points copies evenly around a circle of _radius in the local XY plane.
 * The ring starts at _angleOffset degrees, and every copy gets the fixed _rotation.
 */
using UnityEngine;


public class Circle : MonoBehaviour
{
	[Tooltip("Number of points on the circle.")]
	public int _points;

	[Tooltip("Radius of the circle.")]
	public float _radius;

	[Tooltip("Offset of the points of the circle.")]
	public float _angleOffset;
	
	[Tooltip("Prefab generated at each point of the circle.")]
	public GameObject _prefabAtPoint;

	[Tooltip("Rotation of the prefab.")]
	public Vector3 _rotation;

    public void DrawCircle()
    {
        DrawCirclePoints(_points, _radius, new Vector2(0, 0));

    }

    void DrawCirclePoints(int points, float radius, Vector2 center)
    {
		Transform thisTransform = transform;
		DestroyChildren(thisTransform);
		
		float angleOffsetRad = _angleOffset * Mathf.PI / 180f;
		Quaternion quaternion = Quaternion.Euler(_rotation);
        // The angular spacing is even. For example, 4 points give steps of π/2, so with zero
        // offset and radius r the points land at (r,0), (0,r), (-r,0) and (0,-r). With 0 points
        // the loop body never runs.
        var angleStep = (2 * Mathf.PI) / points;

		for (int i = 0; i < points; i++)
		{
			float angle = angleStep * i + angleOffsetRad;
			float pointX = center.x + radius * Mathf.Cos(angle);
			float pointY = center.y + radius * Mathf.Sin(angle);
			Vector2 localPosition = new Vector2(pointX, pointY);

			// Positions lie in this object's local XY plane and are turned into world
			// coordinates, so the ring sits around this object wherever it is.
			GameObject spot = (GameObject)Instantiate(_prefabAtPoint, thisTransform.TransformPoint(localPosition), quaternion);
			spot.transform.SetParent(thisTransform);
        }
    }

    public void DestroyChildren(Transform root)
    {
        var childCount = root.childCount;
        // Always removes child index 0 while counting down from the original child count.
        // DestroyImmediate shrinks the child list at once, so indexing by the counter would skip
        // children or run past the end.
        for (var i = childCount; i-- > 0;)
            DestroyImmediate(root.GetChild(0).gameObject);
    }
}
