using UnityEngine;

// Small helpers used across the game: finding objects (also inactive ones), layers, screen/unit positions, angles.
public static class GT_Helpers
{
	public const string RootControllerName = "__Controllers";

	#region Vectors and values
	public static Vector3 MakePlanar(this Vector3 v)
	{
		return new Vector3(v.x, 0f, v.z);
	}

	public static Vector3 FlipV3Horizontal(Vector3 v)
	{
		return new Vector3(-v.x, v.y, v.z);
	}

	// t0to100 is a 0-100 rating; 0 gives a, 100 gives b.
	public static float RangeValue(float a, float b, float t0to100)
	{
		return Mathf.Lerp(a, b, t0to100 * 0.01f);
	}

	// Any angle folded into [0, 360).
	public static float StandardAngle(float angle)
	{
		angle %= 360f;
		return angle < 0f ? angle + 360f : angle;
	}

	public static Color ConvertColorFrom255(float r, float g, float b, float a)
	{
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}
	#endregion

	#region Screen positions
	// 0-1 across each axis of the screen.
	public static Vector2 UnitPos(Vector2 screenPos)
	{
		return new Vector2(screenPos.x / Screen.width, screenPos.y / Screen.height);
	}

	// Both axes in screen heights, so distances and angles are the same in x and y.
	public static Vector2 AdjustedUnitPos(Vector2 screenPos)
	{
		return screenPos / Screen.height;
	}

	public static Vector2 AdjustedScreenPos(Vector2 adjustedUnitPos)
	{
		return adjustedUnitPos * Screen.height;
	}

	// Anchored position on the canvas of a point in the world, as seen by cam.
	public static Vector2 WorldToCanvas(this Canvas canvas, Vector3 worldPos, Camera cam)
	{
		Vector2 unit = UnitPos(cam.WorldToScreenPoint(worldPos));
		Vector2 size = canvas.GetComponent<RectTransform>().sizeDelta;
		return new Vector2((unit.x - 0.5f) * size.x, (unit.y - 0.5f) * size.y);
	}
	#endregion

	#region Objects
	public static GameObject FindInactiveObject(string rootName, string name)
	{
		GameObject root = GameObject.Find(rootName);
		return root == null ? null : FindInactiveObject(root, name);
	}

	public static GameObject FindInactiveObject(GameObject root, string name)
	{
		if (root == null)
		{
			return null;
		}
		foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
		{
			if (t.name == name)
			{
				return t.gameObject;
			}
		}
		return null;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
		{
			return null;
		}
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null)
			{
				return comp;
			}
		}
		return null;
	}

	// The scene's T, else a new one on the gameplay controllers object.
	public static T GameplayController<T>() where T : Component
	{
		T found = Object.FindObjectOfType<T>();
		if (found != null)
		{
			return found;
		}
		GameObject go = GameObject.Find("__GameplayControllers");
		if (go == null)
		{
			go = new GameObject("__GameplayControllers");
		}
		return go.AddComponent<T>();
	}

	public static void SetChildrenActive(Transform parent, bool active)
	{
		foreach (Transform child in parent)
		{
			child.gameObject.SetActive(active);
		}
	}

	// Top-level controllers live under one root that survives scene loads.
	public static void AttachToRootController(GameObject go)
	{
		GameObject root = GameObject.Find(RootControllerName);
		if (root == null)
		{
			root = new GameObject(RootControllerName);
			Object.DontDestroyOnLoad(root);
		}
		if (go != root && go.transform.parent == null)
		{
			go.transform.parent = root.transform;
		}
	}

	public static void ChangeRenderersLayer(GameObject go, string layerName)
	{
		ChangeRenderersLayer(go, LayerMask.NameToLayer(layerName));
	}

	public static void ChangeRenderersLayer(GameObject go, int layer)
	{
		foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true))
		{
			r.gameObject.layer = layer;
		}
	}

	public static void ChangePlayerModelLayer(FP_Controller_Base player, int layer)
	{
		ChangeRenderersLayer(player.gameObject, layer);
	}
	#endregion

	public static int UniformIDFromTeamID(int teamID)
	{
		return new GT_Team(teamID).Uniform;
	}

	// Android's back button arrives as Escape.
	public static bool CheckForAndroidBackKey()
	{
		return Input.GetKeyDown(KeyCode.Escape);
	}

	public static void ClearLog()
	{
		Debug.ClearDeveloperConsole();
	}
}
