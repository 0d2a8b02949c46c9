/// <summary>
/// The kind of speedrun: the levels in their set order, in an order from a new random seed, or in
/// the order of a seed the player gave.
/// </summary>
public enum SpeedrunLevelType {
	Standard, UnseededRandom, SeededRandom
}
