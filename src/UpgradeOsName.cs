/// <summary>
/// Three store platforms 0 to 2; COUNT is 3.
/// </summary>
public enum UpgradeOsName
{
	iOS,
	AndroidGoogle,
	AndroidAmazon,
	COUNT
}
