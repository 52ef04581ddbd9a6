using UnityEngine;
using System.Collections;
using PathologicalGames;

// The thrown ball. It flies under its Rigidbody; from its launch (or its current motion) it predicts
// where and when it comes down to a catch height, keeps its pursuers, and reports an incomplete pass
// when it reaches the ground while still live.
public class Football : MonoBehaviour
{
	public enum FootballType
	{
		Standard,
		Cluster,
		Blast
	}

	public const string SpawnPoolName = "FootballSpawnPool";

	public TrailRenderer passTrail;
	public TrailRenderer bulletTrail;
	public float groundHeight = 0.15f;
	public int clusterCount = 3;
	public float clusterSpread = 3f;
	public float blastRadius = 4f;

	protected Rigidbody _body;
	protected Pursuers _pursuers;
	protected bool _ballIsLive;
	protected bool _isTipped;
	protected bool _launched;
	protected Vector3 _launchPosition;
	protected Vector3 _launchVelocity;
	protected float _launchTime;

	public bool BallIsLive
	{
		get { return _ballIsLive; }
		set { _ballIsLive = value; }
	}

	public bool IsTipped
	{
		get { return _isTipped; }
		set { _isTipped = value; }
	}

	public Pursuers PursuersInstance
	{
		get
		{
			if (_pursuers == null)
			{
				_pursuers = GetComponent<Pursuers>();
				if (_pursuers == null)
				{
					_pursuers = gameObject.AddComponent<Pursuers>();
				}
			}
			return _pursuers;
		}
	}

	protected virtual void Awake()
	{
		_body = GetComponent<Rigidbody>();
	}

	// Sent by the pool when the ball is taken out of it: a caught ball went back kinematic, hidden and a trigger.
	protected virtual void OnSpawned(SpawnPool pool)
	{
		_ballIsLive = false;
		_isTipped = false;
		_launched = false;
		SetTrailsOff();
		if (_body != null)
		{
			_body.isKinematic = false;
			_body.velocity = Vector3.zero;
		}
		Collider ballCollider = GetComponent<Collider>();
		if (ballCollider != null)
		{
			ballCollider.isTrigger = false;
		}
		Transform mesh = transform.Find("FootballZTransform/FootballMesh");
		if (mesh != null && mesh.GetComponent<Renderer>() != null)
		{
			mesh.GetComponent<Renderer>().enabled = true;
		}
	}

	public void setInitialValues(Vector3 launchEulerAngles, Vector3 launchPosition, float launchSpeed, float launchTime)
	{
		transform.position = launchPosition;
		transform.rotation = Quaternion.Euler(launchEulerAngles);
		if (_body != null)
		{
			// The throw's force acts on the next physics step; nothing left over from before it.
			_body.velocity = Vector3.zero;
		}
		_launchPosition = launchPosition;
		_launchVelocity = transform.forward * launchSpeed;
		_launchTime = launchTime;
		_launched = true;
		_ballIsLive = true;
		_isTipped = false;
		PursuersInstance.ResetPursuerList();
	}

	// xyz: where the ball comes down through catchHeight; w: the Time.time it gets there (NaN if it never does).
	public Vector4 BallPositionAndTime(float catchHeight)
	{
		Vector3 pos = transform.position;
		if (!_ballIsLive)
		{
			return new Vector4(pos.x, catchHeight, pos.z, float.NaN);
		}
		Vector3 vel = Vector3.zero;
		float startTime = Time.time;
		if (_body != null && !_body.isKinematic)
		{
			vel = _body.velocity;
		}
		if (_launched && vel.sqrMagnitude < 0.0001f)
		{
			// Thrown this very step: the physics has not moved it yet.
			pos = _launchPosition;
			vel = _launchVelocity;
			startTime = _launchTime;
		}

		float a = 0.5f * Physics.gravity.y;
		float c = pos.y - catchHeight;
		float disc = vel.y * vel.y - 4f * a * c;
		if (a >= 0f || disc < 0f)
		{
			return new Vector4(pos.x, catchHeight, pos.z, float.NaN);
		}

		float t = (-vel.y - Mathf.Sqrt(disc)) / (2f * a);
		if (t < 0f)
		{
			return new Vector4(pos.x, catchHeight, pos.z, float.NaN);
		}
		return new Vector4(pos.x + vel.x * t, catchHeight, pos.z + vel.z * t, startTime + t);
	}

	protected virtual void Update()
	{
		if (_ballIsLive && _launched && transform.position.y <= groundHeight && (_body == null || !_body.isKinematic))
		{
			HitGround();
		}
	}

	// Coming down onto the field (anything static and low that is not a player) ends the pass too.
	protected virtual void OnCollisionEnter(Collision collision)
	{
		string otherTag = collision.gameObject.tag;
		if (_ballIsLive && _launched && collision.rigidbody == null && transform.position.y <= 1f
			&& otherTag != "OffensivePlayer" && otherTag != "DefensivePlayer")
		{
			HitGround();
		}
	}

	protected virtual void HitGround()
	{
		_ballIsLive = false;
		SetTrailsOff();
		Messenger.ReportBallEvent(Messenger.BallEvents.Incomplete, this);
	}

	public void SetTrailRenderActive(bool isActive, bool isPassTrail)
	{
		TrailRenderer trail = isPassTrail ? passTrail : bulletTrail;
		if (trail != null)
		{
			trail.enabled = isActive;
		}
	}

	public void SetTrailsOff()
	{
		SetTrailRenderActive(false, true);
		SetTrailRenderActive(false, false);
	}

	public virtual void Despawn()
	{
		_ballIsLive = false;
		_launched = false;
		SetTrailsOff();
		SpawnPool pool = null;
		if (PoolManager.Pools.TryGetValue(SpawnPoolName, out pool) && pool.IsSpawned(transform))
		{
			pool.Despawn(transform, pool.transform);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	// Mini-game specials: a blast that knocks down the targets around the ball, or a spray of cluster balls.
	public void EngageSpecial(FootballType footballType)
	{
		if (!_ballIsLive)
		{
			return;
		}

		if (footballType == FootballType.Blast)
		{
			GameObject blast = new GameObject("Blast");
			blast.tag = "Blast";
			blast.transform.position = transform.position;
			SphereCollider area = blast.AddComponent<SphereCollider>();
			area.isTrigger = true;
			area.radius = blastRadius;
			Destroy(blast, 0.5f);
		}
		else if (footballType == FootballType.Cluster)
		{
			Vector3 vel = _body != null ? _body.velocity : Vector3.zero;
			for (int i = 0; i < clusterCount; i++)
			{
				GameObject go = new GameObject("Football_ClusterBall");
				go.tag = "Football";
				go.transform.position = transform.position;
				go.AddComponent<SphereCollider>().radius = 0.15f;
				go.AddComponent<Rigidbody>().velocity = vel + new Vector3(Random.Range(-1f, 1f), Random.Range(0f, 1f), Random.Range(-1f, 1f)) * clusterSpread;
				Football_ClusterBall cluster = go.AddComponent<Football_ClusterBall>();
				cluster._launched = true;
				cluster._ballIsLive = true;
			}
		}
	}
}
