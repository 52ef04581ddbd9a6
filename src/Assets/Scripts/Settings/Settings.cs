using UnityEngine;

// Game-wide settings: names of the scene's roots and scenes, and the debug/catch switches.
public class Settings
{
	public enum CatchingModes
	{
		Catch,
		Drop,
		Weighted
	}

	public static string MainMenu = "GT_MainMenu";
	public static string GameplayScene = "GT_MainMenu";
	public static string UIRoot = "UI Root";
	public static string UIRoot2 = "UI2";
	public static string HUDRoot = "UI Root";
	public static string ModeVisibility = "ModeVisibility";
	public static string InstancesRootGameObjectName = "__InstancesRoot";

	private static Settings _instance;

	public CatchingModes CatchMode = CatchingModes.Weighted;
	public bool ShowStateText = false;

	public static Settings Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Settings();
			}
			return _instance;
		}
	}

	// UI laid out for 960x640 (3:2); wider screens stretch horizontal offsets by this much.
	public float HorizontalUIMultiplier
	{
		get { return ((float)Screen.width / (float)Screen.height) / (960f / 640f); }
	}

	public static Transform InstacesRootTransform()
	{
		GameObject root = GameObject.Find(InstancesRootGameObjectName);
		if (root == null)
		{
			root = new GameObject(InstancesRootGameObjectName);
		}
		return root.transform;
	}

	public static void ShadowToggle(bool isOn)
	{
		QualitySettings.shadows = isOn ? ShadowQuality.All : ShadowQuality.Disable;
	}
}
