/// <summary>
/// Movement states of a character, from idle through walking, trotting, running and jumping.
/// </summary>
public enum CharacterState
{
	Idle = 0,
	Walking = 1,
	Trotting = 2,
	Running = 3,
	Jumping = 4,
}
