/*
 * A bucket target. A football entering its trigger while it is live is scored once, and the target
 * then stops scoring through the trigger. A football that collides with it is deactivated, scored
 * and reported to the group manager; other colliders are ignored.
 */
using UnityEngine;
using System.Collections;

public class Target_Bucket :  Target_Base
{
	public Target_Bucket()
	{	
	}
	
	public override void OnTriggerEnter(Collider other)
	{

		if (other.tag == "Football" && _isLive) {
			int		computedScore			= ScoreKeeper_Base.Instance.CalculateAndReportScore(this.gameObject);
			_isLive = false;
			_targetGroupManager.ReportTargetHit();
		}
	}
	
	protected override IEnumerator CollisionReaction(Collision	collision)
	{
		Debug.Log("OUCHCHCHDH");
		if (collision.gameObject.tag != "Football") {
			yield break;
		}

		Football	fb 						= collision.gameObject.GetComponent<Football>();
		if (fb.GetType() == typeof(Football_ClusterBall)) {
				fb.gameObject.SetActive(false);
				Debug.Log("Not sure if we really need to be doing this");
		} else {
			fb.gameObject.SetActive(false);
		}

		int		computedScore			= ScoreKeeper_Base.Instance.CalculateAndReportScore(this.gameObject);
		Debug.Log("Bucket Collision!!!");
		_targetGroupManager.ReportTargetHit();
		
		yield return null;
	}
}
