/*
 * Creates one shadow quad per ReflectorLightSource.Sources entry as children of this object and
 * switches their renderers on or off. InitiateShadows must run with shadowQuadPrefab set before
 * TurnShadowsOn or TurnShadowsOff, which walk the array it builds.
 */
using UnityEngine;

public class FP_PlayerShadow : MonoBehaviour
{
	public Vector3 shadowPointOffset = new Vector3();

	public Vector3 shadowQuadPivot = new Vector3(0f, 0f, 0f);

	public float scaleUpRatePerMeter = 1.1f;

	private float shadowElevation = 0.03f;

	private Transform myTransform;

	public Transform shadowQuadPrefab;

	private Transform[] shadowQuads;

	private void Start()
	{
	}

	public void InitiateShadows()
	{
		if (this.shadowQuadPrefab == null)
		{
			return;
		}
		// The source count is read once here, so sources added later get no quad.
		this.shadowQuads = new Transform[ReflectorLightSource.Sources.Count];
		for (int i = 0; i < this.shadowQuads.Length; i++)
		{
			this.shadowQuads[i] = (Transform)UnityEngine.Object.Instantiate(this.shadowQuadPrefab);
			this.shadowQuads[i].parent = base.transform;
			if (this.shadowQuads[i].GetComponent<Collider>() != null)
			{
				// Removing the collider keeps each quad out of physics collisions and raycasts.
				UnityEngine.Object.Destroy(this.shadowQuads[i].GetComponent<Collider>());
			}
		}
	}

	public void TurnShadowsOn()
	{
		Transform[] array = this.shadowQuads;
		for (int i = 0; i < array.Length; i++)
		{
			Transform transform = array[i];
			transform.GetComponent<Renderer>().enabled = true;
		}
	}

	public void TurnShadowsOff()
	{
		Transform[] array = this.shadowQuads;
		for (int i = 0; i < array.Length; i++)
		{
			Transform transform = array[i];
			transform.GetComponent<Renderer>().enabled = false;
		}
	}

	private void OnDestroy()
	{
	}

	public void DestroyShadows()
	{
	}
}
