/*
 * Enables a child Blocker collider when the player's solid collider enters this trigger.
 * LevelController disables it again at the start of every shot through DectivateBlockerCollider.
 */
using UnityEngine;

public class NoReturnController : MonoBehaviour {
    private Collider _blockerCollider;

    protected void Awake() {
        _blockerCollider = this.gameObject.FindChild("Blocker").GetComponent<Collider>();
    }

    protected void OnTriggerEnter(Collider other) {
        // Trigger colliders on the player are ignored, so the enlarged slingshot sphere does not
        // switch the blocker on.
        if (!other.isTrigger && (other.gameObject.tag == "Player")) {
            ActivateBlockerCollider();
        }
    }

    void ActivateBlockerCollider() {
        _blockerCollider.enabled = true;
    }

    public void DectivateBlockerCollider() {
        _blockerCollider.enabled = false;
    }
}
