using UnityEngine;
using System.Collections;

// the career map of tournament levels: a marker on the career level, scrolled into view;
// after a level is won the marker walks from the previous level to the new one
public class UIMenuController_LevelMap : MonoBehaviour
{
	public RectTransform mapContent;
	public RectTransform marker;
	// level 1 first
	public RectTransform[] levelNodes;
	public float advanceTime = 1.5f;

	int _currentMapLevel = 1;
	public int CurrentMapLevel
	{
		get { return _currentMapLevel; }
	}

	public void ResetLevelMapPosition()
	{
		StopAllCoroutines();
		ShowLevel(Career.Instance.CareerLevel);
	}

	public void ShowAdvanceAnimation()
	{
		StopAllCoroutines();
		StartCoroutine(Advance(Career.Instance.CareerLevel));
	}

	IEnumerator Advance(int level)
	{
		ShowLevel(level - 1);
		Vector2 from = marker.anchoredPosition;
		Vector2 to = NodePosition(level);
		for(float t = 0f; t < advanceTime; t += Time.deltaTime)
		{
			marker.anchoredPosition = Vector2.Lerp(from, to, t / advanceTime);
			yield return null;
		}
		ShowLevel(level);
		Career.Instance.LevelAdvanceAnimationShown = 1;
	}

	void ShowLevel(int level)
	{
		_currentMapLevel = Mathf.Max(level, 1);
		marker.anchoredPosition = NodePosition(_currentMapLevel);
		mapContent.anchoredPosition = -marker.anchoredPosition;
	}

	Vector2 NodePosition(int level)
	{
		if(levelNodes.Length == 0)
		{
			return Vector2.zero;
		}
		return levelNodes[Mathf.Clamp(level, 1, levelNodes.Length) - 1].anchoredPosition;
	}
}
