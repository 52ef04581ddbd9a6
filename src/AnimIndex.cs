using UnityEngine;

// names of a panel's legacy Animation clips, by index (0 = entrance)
public class AnimIndex : MonoBehaviour
{
	public string[] clipNames;

	public string ClipByIndex(int index)
	{
		return clipNames[index];
	}
}
