using UnityEngine;
using System.Collections;

// The root of a spawned target: its nodes report hits here; it tells the target controller, and it
// goes away when told (self-destruct timer, end of the game, next spawn group) or once completed.
public class TargetGroupManager_Base : TargetRigNode
{
	protected TargetSpawnItem.DestroyEvent _destroyEvent = TargetSpawnItem.DestroyEvent.Completed;
	protected float _destroyDelay = -1f;

	public override IEnumerator Start()
	{
		nodeType = NodeTypes.Root;
		_targetRigState = TargetRigStates.Engaged;
		yield return StartCoroutine(base.Start());
	}

	public void ReportTargetHit()
	{
		if (!_isLive)
		{
			return;
		}
		_isLive = false;
		Messenger.ReportBallEvent(Messenger.BallEvents.TargetHit, GameBallController_Base.Instance.ActiveBall);
		TargetController_Base.Instance.ReportTargetComplete(gameObject);
		if (_destroyEvent == TargetSpawnItem.DestroyEvent.Completed)
		{
			_targetRigState = TargetRigStates.CleanUpAndFinish;
			Destroy(gameObject, Mathf.Max(_destroyDelay, 2f));
		}
	}

	protected void SetDestroyEvent(TargetSpawnItem.DestroyEvent destroyEvent)
	{
		_destroyEvent = destroyEvent;
	}

	protected void SetDestroyDelay(float destroyDelay)
	{
		_destroyDelay = destroyDelay;
	}

	protected void SelfDestruct(float delay)
	{
		StartCoroutine(SelfDestruct_CR(delay));
	}

	private IEnumerator SelfDestruct_CR(float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		if (_targetRigState == TargetRigStates.SelfDestruct || _targetRigState == TargetRigStates.CleanUpAndFinish)
		{
			yield break;
		}
		bool wasLive = _isLive;
		_isLive = false;
		_targetRigState = TargetRigStates.SelfDestruct;
		Destroy(gameObject);
		if (wasLive)
		{
			TargetController_Base.Instance.ReportTargetSelfDestruct(gameObject);
		}
	}

	// The game is over: the target stays but takes no more hits.
	protected void Disengage()
	{
		_isLive = false;
		_targetRigState = TargetRigStates.Disengaged;
	}

	// Leave the field (the next wave is coming or the level is being cleaned up).
	protected void StartLevoduction()
	{
		_isLive = false;
		_targetRigState = TargetRigStates.Levoduction;
		Destroy(gameObject, 0.25f);
	}
}
