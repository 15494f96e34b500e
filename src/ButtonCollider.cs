using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This is an invisible component to make TouchScript interface with uGUI. It's needed to make touch routing available to all TouchScript behaviours.
/// If you don't use any TouchScript behaviours in your uGUI it's safe to remove this component from the scene.
/// </summary>
[ExecuteInEditMode]
public class ButtonCollider : Graphic
{
    /// <summary>
    /// Adding no vertices draws nothing, yet the component stays a uGUI Graphic that raycasts can
    /// hit.
    /// </summary>
    protected override void OnFillVBO(List<UIVertex> vbo)
    {
        // an empty method to prevent rendering anything
    }
}
