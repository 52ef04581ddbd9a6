using UnityEngine;
using System.Collections;

// The gameplay camera: framed behind the line of scrimmage before the snap, then it blends over to
// follow the play (QB, ball in the air, ball carrier). TargetB is what it follows.
public class SmoothBlend : MessengerEnabledBehavior
{
	public Transform TargetB;
	public Vector3 offset = new Vector3(0f, 9f, -14f);
	public float lookAhead = 6f;
	public float smoothing = 3f;

	private Vector3 _presnapFocus;

	private Vector3 Focus
	{
		get { return TargetB != null ? TargetB.position.MakePlanar() : _presnapFocus; }
	}

	public void ForcePresnapStart()
	{
		TargetB = null;
		_presnapFocus = new Vector3(0f, 0f, DownAndDistanceController.Instance.LineOfScrimmage);
		transform.position = _presnapFocus + offset;
		transform.LookAt(_presnapFocus + Vector3.forward * lookAhead);
	}

	private void LateUpdate()
	{
		Vector3 focus = Focus;
		transform.position = Vector3.Lerp(transform.position, focus + offset, Mathf.Clamp01(Time.deltaTime * smoothing));
		transform.LookAt(focus + Vector3.forward * lookAhead);
	}

	protected override IEnumerator PreSnapStart()
	{
		yield return null;
		ForcePresnapStart();
	}

	protected override IEnumerator Snapped(Football football)
	{
		if (Team_Offense.Instance.QB != null)
		{
			TargetB = Team_Offense.Instance.QB.transform;
		}
		yield return null;
	}

	protected override IEnumerator Passed(Football football)
	{
		if (football != null)
		{
			TargetB = football.transform;
		}
		yield return null;
	}

	protected override IEnumerator Catch(FP_Controller_Base ballCarrier)
	{
		TargetB = ballCarrier.transform;
		yield return null;
	}

	protected override IEnumerator QBScramble(FP_Controller_Base ballCarrier)
	{
		TargetB = ballCarrier.transform;
		yield return null;
	}
}
