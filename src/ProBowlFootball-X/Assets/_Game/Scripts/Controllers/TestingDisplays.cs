/*
 * An empty messenger-enabled behaviour that declares no members or logic of its own.
 */
using UnityEngine;

public class TestingDisplays : MessengerEnabledBehavior
{
	
}
