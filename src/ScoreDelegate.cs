/// <summary>
/// A callback that receives one score as an int and returns nothing.
/// </summary>
public delegate void ScoreDelegate(int score);
