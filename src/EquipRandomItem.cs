using UnityEngine;

/// <summary>
/// Simple script that equips a random item from the inventory database.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// The database contains a single entry, and that is the list of items
		var items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		int qualities = 12;

		// Choose a random item from the list
		int index = Random.Range(0, items.Count);
		InvBaseItem bi = items[index];

		// Create an inventory item with random values
		InvGameItem item = new InvGameItem(index, bi);
		item.quality = (InvGameItem.Quality)Random.Range(0, qualities);
		item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);

		// Equip this item
		equipment.Equip(item);
	}
}
