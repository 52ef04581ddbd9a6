/*
 * Pairs a player with that player's covering defender and a coverage status.
 */
using UnityEngine;

public class ZonePlayer {
	public enum Statuses {
		None,
		Covered,
		DoubleCovered
	}
	public ZonePlayer.Statuses Status;
	public FP_Controller_Base Player;
	public FP_Controller_Base Defender;
}
