/// <summary>
/// Currency a store item is paid in; its name is the currency reported to GameAnalytics.
/// </summary>
public enum ItemPayType
{
	RMB,
}
