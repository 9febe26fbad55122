using UnityEngine;

public class ADisableBehavior : StateMachineBehaviour {
	

	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// Deactivates the Animator's object as soon as this state begins, which also stops the
		// Animator itself.
		animator.gameObject.SetActive (false);


	}
}
