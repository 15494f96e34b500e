/// <summary>
/// Two cart sizes; Small is value 0 and so the default.
/// </summary>
public enum CartSize {
	Small,
	Big
}
