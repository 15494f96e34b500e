/*
 * Shows or hides the player by toggling every renderer and light found on it and its children at
 * call time.
 */
using UnityEngine;

public class ShowPlayer : MonoBehaviour {



    public void Show(bool show)
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        Light[] lights = GetComponentsInChildren<Light>();

        foreach (var rend in renderers)
        {
            rend.enabled = show;
        }

        foreach (var light in lights)
        {
            light.enabled = show;
        }
    }

}
