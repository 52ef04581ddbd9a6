using UnityEngine;
using System.Collections;

// A target node the ball can hit: the first hit by a football while live starts its reaction.
public class ColliderNode_Base : TargetRigNode
{
	public override IEnumerator Start()
	{
		nodeType = NodeTypes.ColliderNode;
		yield return StartCoroutine(base.Start());
	}

	protected virtual void OnCollisionEnter(Collision collision)
	{
		if (!_isLive || collision.gameObject.tag != "Football")
		{
			return;
		}
		_isLive = false;
		StartCoroutine(CollisionReaction(collision));
	}

	protected virtual IEnumerator CollisionReaction(Collision collision)
	{
		yield return null;
	}

	public virtual void OnTriggerEnter(Collider other)
	{
	}
}
