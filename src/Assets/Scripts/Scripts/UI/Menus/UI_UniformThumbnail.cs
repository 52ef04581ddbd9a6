using UnityEngine;
using UnityEngine.UI;

// one uniform in the uniforms grid; pressing it previews the uniform
public class UI_UniformThumbnail : MonoBehaviour
{
	public Image thumbnailImage;

	int _uniformID;

	public void SetThumbnail(int uniformID, Sprite thumbnail)
	{
		_uniformID = uniformID;
		thumbnailImage.sprite = thumbnail;
	}

	public void ThumbnailPressed()
	{
		SendMessageUpwards("ThumbnailSelected", _uniformID);
	}
}
