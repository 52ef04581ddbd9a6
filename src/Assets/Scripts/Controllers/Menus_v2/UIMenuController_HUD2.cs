/*
 * Awake subscribes to static display events raised by the score keeper, the clocks and the
 * down-and-distance controller, and each handler turns its report into label text. The
 * subscriptions live from Awake to OnDestroy rather than OnEnable to OnDisable, so the labels keep
 * updating while the HUD is inactive. OnDestroy must remove every handler, because the events are
 * static and outlive this object.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// in-game HUD: shows what the score keeper, the clock and the down marker report (kept current while hidden)
public class UIMenuController_HUD2 : MonoBehaviour
{
	public TextMeshProUGUI playerScoreLabel;
	public TextMeshProUGUI opponentScoreLabel;
	public TextMeshProUGUI clockLabel;
	public TextMeshProUGUI downAndDistanceLabel;
	public TextMeshProUGUI timeOutsLabel;
	public UITimeOutButton2 timeOutButton;

	static readonly string[] _downNames = {"1ST", "2ND", "3RD", "4TH"};

	void Awake()
	{
		ScoreKeeper_Base.UpdateScoreDisplay += UpdateScore;
		Clocks.UpdateClockDisplay += UpdateClock;
		Clocks.UpdateTimeOutsDisplay += UpdateTimeOuts;
		Clocks.AnimateTimeOutDisplay += AnimateTimeOut;
		DownAndDistanceController.UpdateDownAndDistanceDisplay += UpdateDownAndDistance;
	}

	void OnDestroy()
	{
		ScoreKeeper_Base.UpdateScoreDisplay -= UpdateScore;
		Clocks.UpdateClockDisplay -= UpdateClock;
		Clocks.UpdateTimeOutsDisplay -= UpdateTimeOuts;
		Clocks.AnimateTimeOutDisplay -= AnimateTimeOut;
		DownAndDistanceController.UpdateDownAndDistanceDisplay -= UpdateDownAndDistance;
	}

	public void SetHUDInteractivity(bool interactable)
	{
		// Passing true includes inactive children, so buttons that are hidden at the moment are
		// switched as well.
		foreach(Button button in GetComponentsInChildren<Button>(true))
		{
			button.interactable = interactable;
		}
	}

	void UpdateScore(bool isPlayerTeam, int score, bool animate)
	{
		(isPlayerTeam ? playerScoreLabel : opponentScoreLabel).text = score.ToString();
	}

	void UpdateClock(float gameTime)
	{
		// A negative time shows as 0:00, and partial seconds round up: 61.2 becomes 62 seconds,
		// which shows as "1:02".
		int seconds = Mathf.CeilToInt(Mathf.Max(gameTime, 0f));
		clockLabel.text = (seconds / 60).ToString() + ":" + (seconds % 60).ToString("00");
	}

	void UpdateTimeOuts(int timeOuts)
	{
		timeOutsLabel.text = timeOuts.ToString();
	}

	void AnimateTimeOut(bool shouldAnimate)
	{
		if(shouldAnimate)
		{
			timeOutButton.AnimateTimeOut();
		}
		else
		{
			timeOutButton.StopAnimateTimeOut();
		}
	}

	/// <summary>
	/// The down is clamped into 1–4 so the name index stays in range, and the distance rounds up:
	/// down 3 with 6.2 yards shows "3RD &amp; 7".
	/// </summary>
	void UpdateDownAndDistance(int down, float distance)
	{
		// the first-down line past the goal line is reported as distance -1: goal to go
		downAndDistanceLabel.text = _downNames[Mathf.Clamp(down, 1, 4) - 1] + " & " + (distance < 0f ? "GOAL" : Mathf.CeilToInt(distance).ToString());
	}
}
