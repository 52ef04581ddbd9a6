using UnityEngine;

// Keeps the camera turned towards its target, damped when smooth.
public class SmoothLookAt : MonoBehaviour
{
	public Transform target;
	public float damping = 6f;
	public bool smooth = true;

	private void LateUpdate()
	{
		if (target == null)
		{
			return;
		}
		if (smooth)
		{
			Quaternion look = Quaternion.LookRotation(target.position - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, look, Time.deltaTime * damping);
		}
		else
		{
			transform.LookAt(target);
		}
	}
}
