using UnityEngine;

// The endzone paint: the home team's colour on its surfaces and its name in its lettering.
public class EndzoneController : MonoBehaviour
{
	public void SetEndzoneColor(Color color)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
		{
			if (r.GetComponent<TextMesh>() == null)
			{
				r.material.color = color;
			}
		}
	}

	public void SetEndzoneText(string text)
	{
		foreach (TextMesh label in GetComponentsInChildren<TextMesh>(true))
		{
			label.text = text;
		}
	}
}
