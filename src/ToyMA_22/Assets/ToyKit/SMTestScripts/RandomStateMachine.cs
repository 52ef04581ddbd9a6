using UnityEngine;

public class RandomStateMachine: StateMachineBehaviour {
	
	public string Parameter;
	public int NumberOfClips;

	// OnStateMachineEnter is called when entering a state machine via its Entry Node
	override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash) {
		animator.SetInteger(Parameter, Random.Range(0, NumberOfClips));
	}
}
