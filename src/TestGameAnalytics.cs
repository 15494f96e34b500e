/*
 * Draws five 300 by 150 buttons on every GUI pass; pressing buttons 1 to 4 does nothing, and only
 * the fifth calls GA.Game_Started.
 */
using System.Security;

using UnityEngine;

public class TestGameAnalytics : MonoBehaviour {

    void OnGUI() {
	
		float w = 300;
		float h = 150;
		
		// GUILayout.Button returns true in the pass in which it is clicked, so these empty bodies
		// make the button a no-op.
		if (GUILayout.Button ("1", GUILayout.Width(w), GUILayout.Height(h))) {
        }
        
        if (GUILayout.Button ("2", GUILayout.Width(w), GUILayout.Height(h))) {
		}
		
		if (GUILayout.Button ("3", GUILayout.Width(w), GUILayout.Height(h))) {
        }
        if (GUILayout.Button ("4", GUILayout.Width(w), GUILayout.Height(h))) {
        }
        
        if (GUILayout.Button ("Test 5", GUILayout.Width(w), GUILayout.Height(h))) {
        	GA.Game_Started();
        }
	}
}
