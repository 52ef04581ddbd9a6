// when an animator of a GoTween sequence starts: after the previous one finishes, or with it
public enum SequenceTimings
{
	after,
	with
}
