using UnityEngine;

public class BandageAutoShooter : MonoBehaviour {

	
	public System.Action ActionAutoAttachBandages;
	
	protected void Awake () {
		GetComponent<Renderer>().enabled = false;
	}

	protected void OnTriggerEnter(Collider other) {
		// Only a solid collider tagged Player fires the callback; it throws if nothing has
		// subscribed.
		if (other.isTrigger == false && other.gameObject.tag == "Player") {
			// player reached the autotrigger point for shooting the bandages
			ActionAutoAttachBandages();
		}
	}
		
}
