/*
 * Hides its own renderer and calls ActionPheroEnteredStopper when the player's non-trigger
 * collider enters. LevelController disables the collider after one hit and re-enables it in Next.
 */
using UnityEngine;
using System;

public class PheroStopper : MonoBehaviour {

    public Action ActionPheroEnteredStopper;

    private void Awake() {
        this.GetComponent<Renderer>().enabled = false;
    }

    protected void OnTriggerEnter(Collider other) {
        if (!other.isTrigger && (other.gameObject.tag == "Player")) {
            // The callback is invoked without a null check, so it must be assigned before the
            // player can enter.
            ActionPheroEnteredStopper();
        }
    }

    public void DisableStopper() {
        collider.enabled = false;
    }

    public void EnableStopper() {
        collider.enabled = true;
    }
}
