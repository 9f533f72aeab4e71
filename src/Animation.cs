/*
 * Destroys the game object it is attached to whenever OnAnimationFinish is invoked.
 */
using UnityEngine;

public class Animation : MonoBehaviour {


	void OnAnimationFinish () {
        Destroy(this.gameObject);
	}
}
