using UnityEngine;
using UnityEngine.UI;

// live view of one 3D player in a menu (team slot, free agent, uniform preview), through a pooled UIObjectRenderer.
// With ownsPlayer the renderer unloads the player when it is replaced or the view is disabled.
public class UI_PlayerRenderer : MonoBehaviour
{
	public RawImage targetImage;

	UIObjectRenderer _objectRenderer;
	UIObjectRenderer.CameraPositions _cameraPosition = UIObjectRenderer.CameraPositions.FullBody;
	FP_Controller_Base _player;
	bool _ownsPlayer;

	public void SetCameraPosition(UIObjectRenderer.CameraPositions cameraPosition)
	{
		_cameraPosition = cameraPosition;
		if(_objectRenderer != null)
		{
			_objectRenderer.SetCameraPosition(cameraPosition);
		}
	}

	public void SetPlayer(int playerID, bool ownsPlayer)
	{
		GameObject go = PlayerFileManagement.LoadPlayer(playerID);
		SetPlayer(go != null ? go.GetComponent<FP_Controller_Base>() : null, ownsPlayer);
	}

	public void SetPlayer(FP_Controller_Base player, bool ownsPlayer)
	{
		if(player != _player)
		{
			UnloadOwnedPlayer();
		}
		_player = player;
		_ownsPlayer = ownsPlayer;
		if(player == null)
		{
			return;
		}

		if(_objectRenderer == null)
		{
			_objectRenderer = UIObjectRenderer.Spawn();
		}
		_objectRenderer.SetCameraPosition(_cameraPosition);
		_objectRenderer.PlaceOnStage(player.gameObject);
		Rect area = targetImage.rectTransform.rect;
		targetImage.texture = _objectRenderer.LiveTexture((int)area.width, (int)area.height);
	}

	public void UpdateUniform(int uniformID)
	{
		if(_player != null)
		{
			_player.Attributes.ChangeUniform(uniformID);
		}
	}

	void OnDisable()
	{
		UnloadOwnedPlayer();
		_player = null;
		if(_objectRenderer != null)
		{
			_objectRenderer.Despawn();
			_objectRenderer = null;
		}
	}

	void UnloadOwnedPlayer()
	{
		if(_ownsPlayer && _player != null)
		{
			PlayerFileManagement.UnloadPlayer(_player.transform);
		}
	}
}
