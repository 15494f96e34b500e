/*
 * Shows one model variant at random each time the object is enabled, hides it on disable, and
 * reports the matching creature type. Indices 0 to 2 map to the three variants; any other index
 * maps to Snake.
 */
using UnityEngine;

public class Hagareemite : MonoBehaviour {
	public GameObject[] hagareemites;
	private int activated;

	public CreatureType GetEnabledGeemy () {
		switch(activated) {
			case 0: return CreatureType.Geemy1;
			case 1: return CreatureType.Geemy2;
			case 2: return CreatureType.Geemy3;
		}
		return CreatureType.Snake;
	}
	
	public void OnEnable () {
		activated = Random.Range(0, hagareemites.Length);
		hagareemites[activated].SetActive(true);
	}

	public void OnDisable () {
		hagareemites[activated].SetActive(false);
	}
}
