/// <summary>
/// Describes one item drop by category, name and amount, and writes and reads those three values in
/// the same order.
/// </summary>
public class ItemDropper
{
	public ItemDropCategory category;
	protected string itemName=string.Empty;
	protected int amount=-1;

	public ItemDropper(ItemDropCategory c,string name,int num)
	{
		category = c;
		// A null name is stored as the text null, so ItemName is not null right after
		// construction.
		itemName = name == null ? "null" : name;
		amount = num;
	}
	
	public string ItemName
	{
		get
		{
			return itemName;
		}
	}
	
	public int Amount
	{
		get
		{
			return amount;
		}
	}
	
	public bool IsEmpty
	{
		get
		{
			// An amount of zero, or the -1 default, counts as empty.
			return amount <= 0;
		}
	}
	
	public void save(ES2Writer writer)
	{
		writer.Write<ItemDropCategory>(category);
		writer.Write<string>(itemName == null ? "null" : itemName);
		writer.Write<int>(amount);
	}
	
	public void load(ES2Reader reader)
	{
		category = reader.Read<ItemDropCategory>();
		itemName = reader.Read<string>();
		amount = reader.Read<int>();
    }
}
