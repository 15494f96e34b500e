using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static classes for commonly used extention methods
/// </summary>
public static class Extentions
{
    public static Vector3 ToVector3(this Vector2 obj) {
        return new Vector3 (obj.x, obj.y, 0);
    }

    public static Vector2 ToVector2(this Vector3 obj) {
        return new Vector2 (obj.x, obj.y);
    }

    /// <summary>
    /// Determines whether a GameObject is grounded by using a raycast from it"s Collider"s bottom.
    /// </summary>
    public static bool IsGrounded(this Rigidbody obj) {
        // The search includes colliders on the rigidbody's own GameObject as well as its children,
        // and one hit from any of them counts as grounded.
        Collider[] colliders = obj.GetComponentsInChildren<Collider>();

        foreach (Collider collider in colliders) {

            // Trigger colliders don't stand on anything, so they are skipped.
            if (collider.isTrigger)
                continue;

            // extents.y is half the bounds height, so a ray from the centre reaches the bottom
            // plus 0.1; a collider 2 units tall casts a ray 1.1 long.
            float rayHeight = collider.bounds.extents.y;
            bool result = Physics.Raycast(collider.bounds.center, Vector3.down, rayHeight + 0.1f);

            if (result)
                return true;
        }

        // This is also the result when the object has no colliders at all.
        return false;
    }

    /// <summary>
    /// Searches thorough the GameObject for a specific child
    /// </summary>
    /// <param name="name">The name of the child to find</param>
    /// <returns>Returns a child GameObject, null if one is not found</returns>
    public static GameObject FindChild(this GameObject obj, string name) {
        // GetComponentsInChildren includes obj itself and skips inactive children, so obj can be
        // returned if its own name matches. The first match in hierarchy order wins.
        List<Transform> transforms = new List<Transform>(obj.GetComponentsInChildren<Transform>());

        foreach (Transform transform in transforms) {
            if (transform.name == name)
                return transform.gameObject;
        }

        return null;
    }

    /// <summary>
    /// Searches thorough the GameObject for a specific child
    /// </summary>
    /// <param name="tag">The name to search for</param>
    /// <returns>Returns a child GameObject, null if one is not found</returns>
    public static GameObject FindChildByTag(this GameObject obj, string tag) {
        // As in FindChild, obj itself is checked first and inactive children are skipped.
        List<Transform> transforms = new List<Transform>(obj.GetComponentsInChildren<Transform>());

        foreach (Transform transform in transforms) {
            if (transform.tag == tag)
                return transform.gameObject;
        }

        return null;
    }

    /// <summary>
    /// Searches thorough the GameObject for a specific child
    /// </summary>
    /// <param name="tag">The name to search for</param>
    /// <returns>Returns a child GameObject, null if one is not found</returns>
    public static GameObject[] FindChildrenByTag(this GameObject obj, string tag) {
        List<GameObject> items = new List<GameObject> ();
        List<Transform> transforms = new List<Transform>(obj.GetComponentsInChildren<Transform>());

        foreach (Transform transform in transforms) {
            if (transform.tag == tag)
                items.Add (transform.gameObject);
        }

        // When nothing matches, this is an empty array, never null.
        return items.ToArray ();
    }

    /// <summary>
    /// GameObject extension for getting a component in children, with the capability of including inactive children.
    /// </summary>
    /// <param name="gameObject">GameObject to start the children query from.</param>
    public static T GetComponentInChildren<T>(this GameObject gameObject, bool includeInactive) where T : Component {
        if (includeInactive) {
            T[] tt = gameObject.GetComponentsInChildren<T>(true);
            // Returns the first component found, inactive ones included, or null when there are
            // none.
            return tt.Length > 0 ? gameObject.GetComponentsInChildren<T>(true)[0] : null;
        } else {
            // Without the flag, only active children are searched.
            return gameObject.GetComponentInChildren<T>();
        }
    }

    /// <summary>
    /// GameObject extension for getting a component in siblings, with the capability of including inactive siblings.
    /// </summary>
    /// <param name="gameObject">GameObject to start the siblings query from.</param>
    public static T GetComponentInSiblings<T>(this GameObject gameObject, bool includeInactive) where T : Component {
        // Delegates to the Transform overload, which searches the parent's children.
        return GetComponentInSiblings<T>(gameObject.transform, includeInactive);
    }

    /// <summary>
    /// GameObject extension for getting multiple components in siblings, with the capability of including inactive siblings.
    /// </summary>
    /// <param name="gameObject">GameObject to start the siblings query from.</param>
    public static T[] GetComponentsInSiblings<T>(this GameObject gameObject, bool includeInactive) where T : Component {
        return GetComponentsInSiblings<T>(gameObject.transform, includeInactive);
    }

    /// <summary>
    /// Transform extension for getting a component in children, with the capability of including inactive children.
    /// </summary>
    /// <param name="transform">Transform to start the children query from.</param>
    public static T GetComponentInChildren<T>(this Transform transform, bool includeInactive) where T : Component {
        if (includeInactive) {
            T[] tt = transform.GetComponentsInChildren<T>(true);
            return tt.Length > 0 ? transform.GetComponentsInChildren<T>(true)[0] : null;
        } else {
            return transform.GetComponentInChildren<T>();
        }
    }

    /// <summary>
    /// Transform extension for getting a component in siblings, with the capability of including inactive siblings.
    /// </summary>
    /// <param name="transform">Transform to start the siblings query from.</param>
    public static T GetComponentInSiblings<T>(this Transform transform, bool includeInactive) where T : Component {
        // Siblings are found through the parent's children. That set includes this object, so its
        // own component can be returned. With no parent, the result is null.
        Transform parent = transform.parent;
        if (parent == null)
            return null;
        return GetComponentInChildren<T>(parent, includeInactive);
    }

    /// <summary>
    /// Transform extension for getting multiple components in siblings, with the capability of including inactive siblings.
    /// </summary>
    /// <param name="transform">Transform to start the siblings query from.</param>
    public static T[] GetComponentsInSiblings<T>(this Transform transform, bool includeInactive) where T : Component {
        // With no parent, this returns null rather than an empty array.
        Transform parent = transform.parent;
        if (parent == null)
            return null;
        return parent.GetComponentsInChildren<T>(includeInactive);
    }

    /// <summary>
    /// Component extension for getting a component in children, with the capability of including inactive children.
    /// </summary>
    /// <param name="component">Component to start the children query from.</param>
    public static T GetComponentInChildren<T>(this Component component, bool includeInactive) where T : Component {
        if (includeInactive) {
            T[] tt = component.GetComponentsInChildren<T>(true);
            return tt.Length > 0 ? component.GetComponentsInChildren<T>(true)[0] : null;
        } else {
            return component.GetComponentInChildren<T>();
        }
    }

    /// <summary>
    /// Component extension for getting a component in siblings, with the capability of including inactive siblings.
    /// </summary>
    /// <param name="component">Component to start the siblings query from.</param>
    public static T GetComponentInSiblings<T>(this Component component, bool includeInactive) where T : Component {
        Transform parent = component.transform.parent;
        if (parent == null)
            return null;
        return GetComponentInChildren<T>(parent, includeInactive);
    }

    /// <summary>
    /// Component extension for getting multiple components in siblings, with the capability of including inactive siblings.
    /// </summary>
    /// <param name="component">Component to start the siblings query from.</param>
    public static T[] GetComponentsInSiblings<T>(this Component component, bool includeInactive) where T : Component {
        Transform parent = component.transform.parent;
        if (parent == null)
            return null;
        return parent.GetComponentsInChildren<T>(includeInactive);
    }
}
