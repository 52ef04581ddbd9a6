// Shared small types; Directions is cast to int as an index into the avatar's per-direction tables.
public class HelperStructs
{
	public enum Directions
	{
		None,
		Front,
		Back,
		Left,
		Right,
		FrontLeft,
		FrontRight,
		BackLeft,
		BackRight
	}
}
