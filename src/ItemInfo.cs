/// <summary>
/// A store product: category id, store SKU name, SMS billing code, shown text, currency, price and
/// the amount of gold it gives.
/// </summary>
public class ItemInfo
{
	public string id;
	public string name;
	public string egamecode;
	public string desc;
	public ItemPayType type;
	public int priceCash;
	public int num;

	/// <summary>
	/// unicomcode, telecomcode, consumable and rate are not used by the game.
	/// </summary>
	public ItemInfo(string id, string name, string egamecode, string unicomcode, string telecomcode, string desc,
		bool consumable, ItemPayType type, int rate, int priceCash, int num)
	{
		this.id = id;
		this.name = name;
		this.egamecode = egamecode;
		this.desc = desc;
		this.type = type;
		this.priceCash = priceCash;
		this.num = num;
	}
}
