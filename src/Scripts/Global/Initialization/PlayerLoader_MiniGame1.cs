/*
 * Adds nothing to PlayerLoader_Base, so it loads players through the inherited members.
 */
using UnityEngine;
using PathologicalGames;

public class PlayerLoader_MiniGame1 : PlayerLoader_Base
{


}
