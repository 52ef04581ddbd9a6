using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

// pooled stage + camera that renders 3D players for the menus: thumbnails in batches, or one live view
public class UIObjectRenderer : MonoBehaviour
{
	public enum CameraPositions {Square, FullBody, Torso};

	public Camera renderCamera;
	public Transform stage;

	// camera offsets from the stage, by CameraPositions
	static readonly Vector3[] _cameraOffsets = {new Vector3(0f, 1.4f, 2.6f), new Vector3(0f, 1.0f, 4.5f), new Vector3(0f, 1.5f, 1.8f)};
	const string _poolName = "ObjectRendererSpawnPool";

	List<Texture2D> _renderedThumbs = new List<Texture2D>();
	RenderTexture _liveTexture;

	void Awake()
	{
		if(stage == null)
		{
			stage = transform;
		}
		if(renderCamera == null)
		{
			renderCamera = GetComponentInChildren<Camera>();
		}
	}

	public static UIObjectRenderer Spawn()
	{
		SpawnPool pool = PoolManager.Pools[_poolName];
		return pool.Spawn(pool.prefabs["UIObjectRenderer"], Settings.InstacesRootTransform()).GetComponent<UIObjectRenderer>();
	}

	public void Despawn()
	{
		renderCamera.targetTexture = null;
		PoolManager.Pools[_poolName].Despawn(transform, PoolManager.Pools[_poolName].transform);
	}

	public void SetCameraPosition(CameraPositions cameraPosition)
	{
		Vector3 offset = _cameraOffsets[(int)cameraPosition];
		renderCamera.transform.position = stage.position + offset;
		renderCamera.transform.LookAt(stage.position + Vector3.up * offset.y);
	}

	// puts the object on the stage, facing the camera, on the layer the render camera sees
	public void PlaceOnStage(GameObject go)
	{
		go.transform.position = stage.position;
		go.transform.rotation = stage.rotation;
		GT_Helpers.ChangeRenderersLayer(go, "UIObjectRender");
	}

	public RenderTexture LiveTexture(int width, int height)
	{
		if(_liveTexture == null)
		{
			_liveTexture = new RenderTexture(width, height, 16);
		}
		renderCamera.targetTexture = _liveTexture;
		return _liveTexture;
	}

	public IEnumerator BatchRenderThumbs(List<GameObject> objects, int width, int height)
	{
		ClearRenderedThumbnails();
		foreach(GameObject go in objects)
		{
			Vector3 position = go.transform.position;
			Quaternion rotation = go.transform.rotation;
			PlaceOnStage(go);
			// a frame for the appearance to settle
			yield return null;
			_renderedThumbs.Add(RenderThumb(width, height));
			go.transform.position = position;
			go.transform.rotation = rotation;
		}
	}

	Texture2D RenderThumb(int width, int height)
	{
		RenderTexture target = new RenderTexture(width, height, 16);
		RenderTexture previousTarget = renderCamera.targetTexture;
		renderCamera.targetTexture = target;
		renderCamera.Render();

		RenderTexture.active = target;
		Texture2D thumb = new Texture2D(width, height);
		thumb.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
		thumb.Apply();
		RenderTexture.active = null;

		renderCamera.targetTexture = previousTarget;
		Destroy(target);
		return thumb;
	}

	public List<Texture2D> GetRenderedThumbnails()
	{
		return new List<Texture2D>(_renderedThumbs);
	}

	// the thumbnails stay alive: the slots they were handed to show them
	public void ClearRenderedThumbnails()
	{
		_renderedThumbs.Clear();
	}
}
