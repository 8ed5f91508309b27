using System.Collections;
using UnityEngine;

public class myParticle : MonoBehaviour {

	[SerializeField] bool endFlag;
	[SerializeField] ParticleSystem particle;

	void OnEnable () {
		// endFlag stays true once set, so later enables never start a second wait.
		if (endFlag) {
			return;
		}
		StartCoroutine ("EndParticle");
	}

	IEnumerator EndParticle(){
		endFlag = true;
		while (particle.isPlaying) {
			yield return null;
		}
		Destroy (gameObject);
	}
}
