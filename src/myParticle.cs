using System.Collections;
using UnityEngine;

public class myParticle : MonoBehaviour {

	[SerializeField] bool endFlag;
	[SerializeField] ParticleSystem particle;

	void OnEnable () {
		// endFlag is set while the wait runs, so an enable never starts a second wait.
		if (endFlag) {
			return;
		}
		StartCoroutine ("EndParticle");
	}

	void OnDisable () {
		// Disabling stops the wait, so the next enable starts it again.
		endFlag = false;
	}

	IEnumerator EndParticle(){
		endFlag = true;
		while (particle.isPlaying) {
			yield return null;
		}
		Destroy (gameObject);
	}
}
