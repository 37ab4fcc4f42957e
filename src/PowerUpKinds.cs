/// <summary>
/// Lists the four power-up kinds the game distinguishes.
/// </summary>
public enum PowerUpKinds
{
	Turbo,
	Magnet,
	Umbrella,
	Shield,
}
