/// <summary>
/// Any is 0, TopA to TopJ 1 to 10; COUNT is 11.
/// </summary>
public enum TopBodyType
{
	Any,
	TopA,
	TopB,
	TopC,
	TopD,
	TopE,
	TopF,
	TopG,
	TopH,
	TopI,
	TopJ,
	COUNT
}
