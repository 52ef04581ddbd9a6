/*
 * A scoring target that reacts to collisions and to trigger contact with objects tagged "Blast".
 * Either reaction scores the hit, shows the score, frees the body to physics and pushes it,
 * reports to the group manager, and deactivates the object two seconds later. Blast hits are
 * ignored once the target is no longer live, or when something lies between it and the blast;
 * Reparo makes it live again.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (Reparo_Base))]
public class Target_Base : ColliderNode_Base
{
	public LayerMask	layerMaskss;
	public override IEnumerator Start() {
		_isLive = true;
		yield return	StartCoroutine(base.Start());
		yield return	null;
	}
	
	protected override IEnumerator CollisionReaction(Collision collision)
	{
		int		computedScore	= ScoreKeeper_Base.Instance.CalculateAndReportScore(this.gameObject);
		ActionEventController.Instance.ShowTargetHitScore(computedScore, transform.position);
		
		GetComponent<Rigidbody>().isKinematic = false;
		transform.parent = null;
		GetComponent<Rigidbody>().AddForce(new Vector3(0f, 0f, 1f) * 500f);
		_targetGroupManager.ReportTargetHit();
		yield return new WaitForSeconds(2f);
		gameObject.SetActive(false);
	}
	
	public override void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Blast") {
			StartCoroutine(BlastReaction(other));
		}
	}
	private IEnumerator BlastReaction(Collider other)
	{
		if (!_isLive) {
			yield break;
		}
		
		if (TestForBlastBarrierDeflection(other)) {
			yield break;
		}
		
		_isLive = false;
		int		computedScore	= ScoreKeeper_Base.Instance.CalculateAndReportScore(this.gameObject);
		ActionEventController.Instance.ShowTargetHitScore(computedScore, transform.position);
		
		GetComponent<Rigidbody>().isKinematic = false;
		transform.parent = null;
		// The direction is normalized, so every target gets the same 800-unit force pointing
		// straight away from the blast, whatever the distance.
		GetComponent<Rigidbody>().AddForce((transform.position - other.transform.position).normalized * 800.0f);	
		_targetGroupManager.ReportTargetHit();
		
		yield return null;
		yield return new WaitForSeconds(2.0f);
		gameObject.SetActive(false);
	}
	
	private bool TestForBlastBarrierDeflection(Collider other)
	{
		bool		barrierDeflected	= false;
		Vector3 	diff 				= other.transform.position - transform.position;
		RaycastHit	hit;
		Ray			raycast				= new Ray(transform.position, diff.normalized);
		// The mask leaves out the Ball and Ignore Raycast layers, so neither can count as a
		// barrier.
		int 		layerMask 			= ~((1 << LayerMask.NameToLayer("Ball")) | (1 << LayerMask.NameToLayer("Ignore Raycast")));
		if (Physics.Raycast (raycast, out hit, diff.magnitude, layerMask)) {
			Debug.Log ("Hit Tag: " + hit.transform.tag + "-" + (hit.transform.gameObject).name);
			// Any hit between the target and the blast blocks it, unless the hit object is tagged
			// as blast-penetrable.
			if (hit.transform.tag == "FracturedObject-BlastPenetrable") {
				barrierDeflected = false;
			} else {
				barrierDeflected = true;
			}
		}
		return barrierDeflected;
	}
	
	public virtual void Reparo()
	{
		_isLive = true;
	}
}
