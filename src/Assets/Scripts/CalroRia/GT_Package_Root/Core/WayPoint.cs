using UnityEngine;

// A point of a route or chase: where to go, what kind of point it is, and how hard to slow down on arrival.
public struct WayPoint
{
	// Stored in the Routes table as nWaypointType, so the order matters.
	public enum WayPointTypes
	{
		Start,
		End,
		PassThrough
	}

	public WayPointTypes WayPointType;
	public float DecelerationSpeed;
	private Vector3 _position;

	public WayPoint(WayPointTypes wayPointType, Vector3 position, float decelerationSpeed)
	{
		WayPointType = wayPointType;
		DecelerationSpeed = decelerationSpeed;
		_position = position;
	}

	public Vector3 WayPointPosition
	{
		get { return _position; }
		set { _position = value; }
	}
}
