/// <summary>
/// A callback that takes no arguments and returns nothing.
/// </summary>
public delegate void GameAction();
