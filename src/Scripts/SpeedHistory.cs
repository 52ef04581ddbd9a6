/*
 * Keeps a rolling window of at most ten recent speeds and averages it. The window starts with one
 * zero entry, so early averages are pulled toward zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpeedHistory 
{
	private const int maxSpeedHistory = 10;
	private List<float> _speedHistory;

	public SpeedHistory()
	{
		_speedHistory = new List<float>();
		AddSpeed(0f);
	}

	public void AddSpeed(float newSpeed)
	{
		_speedHistory.Add(newSpeed);
		// The eleventh entry pushes out the oldest, so the seed zero disappears after ten real
		// speeds are added.
		if (_speedHistory.Count > maxSpeedHistory)
			_speedHistory.RemoveAt(0); // get rid of oldest
	}

	public float AverageSpeed
	{
		get
		{
			float totalSpeed = 0f;
			foreach (float speed in _speedHistory)
				totalSpeed += speed;
			if (_speedHistory.Count > 0)
				return totalSpeed /_speedHistory.Count;
			return 0f;
		}
	}

}
