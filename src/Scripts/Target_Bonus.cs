/*
 * A bonus target. Any collision reports a bonus instead of a score, pushes the body forward along
 * z, notifies the group manager, and deactivates the object after one frame plus one second;
 * Reparo makes it live again.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (Reparo_Base))]
public class Target_Bonus : ColliderNode_Base
{

	public override IEnumerator Start() {
		_isLive = true;
		yield return	StartCoroutine(base.Start());
		yield return	null;
	}
	
	protected override IEnumerator CollisionReaction(Collision collision)
	{
		ScoreKeeper_Base.Instance.ReportBonus(this.gameObject);

		
		GetComponent<Rigidbody>().isKinematic = false;
		transform.parent = null;
		GetComponent<Rigidbody>().AddForce(new Vector3(0f, 0f, 1f) * 500f);
		_targetGroupManager.ReportTargetHit();
		yield return null;
		yield return new WaitForSeconds(1f);
		gameObject.SetActive(false);
	}
	
	public virtual void Reparo()
	{
		_isLive = true;
	}
}
