using UnityEngine;

// One of the small balls a cluster pass breaks into: it can hit targets, but it is not the play's ball,
// so coming down ends nothing; it just goes away.
public class Football_ClusterBall : Football
{
	protected override void HitGround()
	{
		_ballIsLive = false;
		Destroy(gameObject, 2f);
	}

	public override void Despawn()
	{
		_ballIsLive = false;
		Destroy(gameObject);
	}
}
