/*
 * Callers queue players. Update drains the queue and textures at most one player per frame,
 * skipping players that were destroyed or that lack attributes or appearance. Each uniform ID's
 * texture is built once and cached for later players with that uniform.
 */
using UnityEngine;
using System.Collections.Generic;

// Paints players' uniform textures from their uniform's colours, one player a frame, then shows the player.
public class RenderTextureController : MonoBehaviour
{
	private static RenderTextureController _instance;

	private Queue<FP_Controller_Base> _players = new Queue<FP_Controller_Base>();
	private Dictionary<int, Texture2D> _uniformTextures = new Dictionary<int, Texture2D>();

	public static RenderTextureController Instance
	{
		get
		{
			// Unity's bool test treats a destroyed instance as missing, so it is looked up again
			// or recreated.
			if (!_instance)
			{
				_instance = FindObjectOfType<RenderTextureController>();
			}
			if (_instance == null)
			{
				GameObject go = new GameObject("__RenderTextureController");
				// A controller created here survives scene loads.
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<RenderTextureController>();
			}
			return _instance;
		}
	}

	public void AddPlayerToUniformRenderer(FP_Controller_Base player)
	{
		// The Contains check keeps a player from being queued twice while waiting.
		if (player != null && !_players.Contains(player))
		{
			_players.Enqueue(player);
		}
	}

	private void Update()
	{
		while (_players.Count > 0)
		{
			FP_Controller_Base player = _players.Dequeue();
			// A player destroyed while queued compares equal to null here and is dropped.
			if (player == null)
			{
				continue;
			}
			FP_PlayerAttributes attributes = player.GetComponent<FP_PlayerAttributes>();
			FP_Appearance appearance = player.GetComponent<FP_Appearance>();
			if (attributes != null && appearance != null)
			{
				appearance.SetUniformTexture(UniformTexture(attributes.UniformID));
				// Returning after one success limits painting to one player per frame. Skipped
				// players do not count, so several can leave the queue in the same frame.
				return;
			}
		}
	}

	// Upper half base and trim colours, lower half the same for the pants.
	private Texture2D UniformTexture(int uniformID)
	{
		Texture2D texture;
		// The texture != null check rebuilds a cached texture that has since been destroyed.
		if (_uniformTextures.TryGetValue(uniformID, out texture) && texture != null)
		{
			return texture;
		}
		GT_Uniform uniform = GT_Uniform.LoadUniform(uniformID);
		texture = new Texture2D(2, 2);
		// An unknown uniform still caches a blank 2x2 texture, so it is not loaded again.
		if (uniform != null)
		{
			texture.SetPixel(0, 1, uniform.BaseUpperC);
			texture.SetPixel(1, 1, uniform.TrimUpperC);
			texture.SetPixel(0, 0, uniform.BaseLowerC);
			texture.SetPixel(1, 0, uniform.TrimLowerC);
			texture.Apply();
		}
		_uniformTextures[uniformID] = texture;
		return texture;
	}
}
