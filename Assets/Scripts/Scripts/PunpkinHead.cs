using UnityEngine;

public class PunpkinHead : MonoBehaviour {
	void OnTriggerEnter(Collider other) {
		if (other.tag == "Arrow" && other.rigidbody.velocity.y < 0f ) { // i ta w dol lecaca blizej Y
			// Parenting makes the arrow move with the pumpkin.
			other.transform.parent = transform;
			other.SendMessage("EvHitPumpkin", SendMessageOptions.DontRequireReceiver );
		}
	}
}
