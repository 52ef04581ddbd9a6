using UnityEngine;
using System.Collections.Generic;

// the swap list over a team manager slot: the players that can take that slot.
// A pressed candidate reaches UIMenuController_TeamManager2.ScrollPlayerSelected.
public class UI_SwapPlayerController : MonoBehaviour
{
	public RectTransform layoutRoot;
	public GameObject scrollSlotPrefab;
	public Transform scrollSlotRoot;

	List<GameObject> _slots = new List<GameObject>();

	// slot 0 is the quarterback's: bench QBs; slots 1-3 are receivers': the bench receivers, then the other active receivers
	public void SetActivePlayerInfo(int playerID, int slotIndex)
	{
		foreach(GameObject slot in _slots)
		{
			Destroy(slot);
		}
		_slots.Clear();

		List<int> candidates = new List<int>();
		if(slotIndex == 0)
		{
			candidates.AddRange(PlayerFileManagement.GetTeamBenchQBIDs());
		}
		else
		{
			candidates.AddRange(PlayerFileManagement.GetTeamBenchReceiverIDs());
			candidates.AddRange(PlayerFileManagement.GetTeamPlayerIDs(true, false, true));
			candidates.Remove(playerID);
		}

		foreach(int candidateID in candidates)
		{
			GameObject player = PlayerFileManagement.LoadPlayer(candidateID);
			if(player == null)
			{
				continue;
			}
			GameObject slotGO = Instantiate(scrollSlotPrefab) as GameObject;
			slotGO.transform.SetParent(scrollSlotRoot, false);
			slotGO.GetComponent<UI_ScrollPlayerSlot>().SetSlotData(player.GetComponent<FP_PlayerAttributes>());
			PlayerFileManagement.UnloadPlayer(player.transform);
			_slots.Add(slotGO);
		}
	}
}
