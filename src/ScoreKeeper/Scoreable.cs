using UnityEngine;

// What a target is worth when the ball hits it: points (scaled by the multiplier) or a bonus of time or balls.
public class Scoreable : MonoBehaviour
{
	public int BaseHitValue = 1;
	public float ScoreMultiplier = 1f;
	public TargetRigNode.TargetTypes TargetType = TargetRigNode.TargetTypes.Target;
	public int BonusValue;
}
