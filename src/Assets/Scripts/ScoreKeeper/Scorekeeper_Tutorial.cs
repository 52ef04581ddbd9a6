/*
 * Starts the tutorial with no conversion pending, and its per-frame update does nothing.
 */
using UnityEngine;

public class Scorekeeper_Tutorial : ScoreKeeper_Base
{
	void Start ()
	{
		ConvertMode = ConvertModes.None;
	}

	void Update ()
	{

	}
}
