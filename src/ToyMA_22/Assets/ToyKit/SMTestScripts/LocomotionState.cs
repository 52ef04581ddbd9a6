/*
 * On state-machine entry, sets the named integer parameter to a random clip index below
 * NumberOfClips.
 */
using UnityEngine;

public class LocomotionState : StateMachineBehaviour {

	public int NumberOfClips;
	public string Parameter;

	public override void OnStateMachineEnter (Animator animator, int stateMachinePathHash)
	{
		animator.SetInteger(Parameter, Random.Range(0, NumberOfClips));
	}
}
