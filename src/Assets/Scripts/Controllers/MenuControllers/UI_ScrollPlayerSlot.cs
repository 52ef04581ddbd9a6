/*
 * Shows a player's name and overall in a list slot, holds the slot's id and position, and passes
 * the id upwards when the slot is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// one player in a scrolling player list (free agents, swap candidates); pressing it reports the player upwards
public class UI_ScrollPlayerSlot : MonoBehaviour
{
	public enum SlotDisplayModes {None, Highlighted};

	public int playerID;
	public FP_PlayerAttributes.Positions playerPosition;
	public RawImage playerImage;
	public TextMeshProUGUI playerNameLabel;
	public TextMeshProUGUI overallLabel;
	public GameObject highlight;

	public void SetSlotData(FP_PlayerAttributes attributes)
	{
		playerID = attributes.PlayerID;
		playerPosition = attributes.Position;
		playerNameLabel.text = (attributes.FirstName + " " + attributes.LastName).ToUpper();
		// The overall is cut to a whole number: 7.8 shows as 7.
		overallLabel.text = ((int)attributes.Overall).ToString();
	}

	public void SetSlotThumbnail(Texture2D thumbnail)
	{
		playerImage.texture = thumbnail;
	}

	public void SetSlotDisplayMode(SlotDisplayModes displayMode)
	{
		highlight.SetActive(displayMode == SlotDisplayModes.Highlighted);
	}

	public void SlotPressed()
	{
		// Calls ScrollPlayerSelected with the id on this object and each of its parents.
		SendMessageUpwards("ScrollPlayerSelected", playerID);
	}
}
