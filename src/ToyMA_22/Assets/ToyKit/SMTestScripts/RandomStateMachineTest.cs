using UnityEngine;

public class RandomStateMachineTest: StateMachineBehaviour {
	

	public string Parameter;
	public int NumberOfClips;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

	}

	// OnStateMachineEnter is called when entering a state machine via its Entry Node
	override public void OnStateMachineEnter (Animator animator, int stateMachinePathHash)
	{
		animator.SetInteger(Parameter, Random.Range(0, NumberOfClips));
	}
}
