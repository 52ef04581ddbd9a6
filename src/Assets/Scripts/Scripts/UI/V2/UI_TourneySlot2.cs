/*
 * A bracket view fills each slot through these setters. SlotTypes picks the top or bottom widgets,
 * and None means neither, used to clear the winner and the scores. Marking the slot active clears
 * its result, while naming a winner turns the active highlight off, so the later of the two calls
 * decides the highlight.
 */
using UnityEngine;
using TMPro;

// one game of the tournament bracket: two teams (top, bottom), their helmets, scores and winner
public class UI_TourneySlot2 : MonoBehaviour
{
	public enum SlotTypes {Top, Bottom, None};

	public GameObject content;
	public GameObject activeGameHighlight;
	public TextMeshProUGUI topTeamName;
	public TextMeshProUGUI bottomTeamName;
	public TextMeshProUGUI topScore;
	public TextMeshProUGUI bottomScore;
	public Helmet2 topHelmet;
	public Helmet2 bottomHelmet;
	public GameObject topWinner;
	public GameObject bottomWinner;

	public void DisplaySlotContent(bool isVisible)
	{
		content.SetActive(isVisible);
	}

	public void SetTeamName(SlotTypes slot, string teamName)
	{
		(slot == SlotTypes.Top ? topTeamName : bottomTeamName).text = teamName.ToUpper();
	}

	public void SetHelmetColor(SlotTypes slot, GT_Uniform uniform)
	{
		(slot == SlotTypes.Top ? topHelmet : bottomHelmet).SetHelmetColorsFromUniform(uniform);
	}

	// the game the player's team plays next
	public void SetActiveGameMode()
	{
		activeGameHighlight.SetActive(true);
		// The upcoming game shows no winner marker and no scores until it has a result.
		SetWinner(SlotTypes.None);
		SetScore(SlotTypes.None, 0);
	}

	public void SetNormalMode()
	{
		activeGameHighlight.SetActive(false);
	}

	public void SetWinner(SlotTypes winner)
	{
		// None hides both winner markers.
		topWinner.SetActive(winner == SlotTypes.Top);
		bottomWinner.SetActive(winner == SlotTypes.Bottom);
		if(winner != SlotTypes.None)
		{
			activeGameHighlight.SetActive(false);
		}
	}

	// SlotTypes.None clears both scores (game not played yet)
	public void SetScore(SlotTypes slot, int score)
	{
		// In this case the score argument is ignored.
		if(slot == SlotTypes.None)
		{
			topScore.text = bottomScore.text = string.Empty;
			return;
		}
		(slot == SlotTypes.Top ? topScore : bottomScore).text = score.ToString();
	}
}
