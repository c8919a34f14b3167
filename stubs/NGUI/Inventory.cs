// Stand-in for NGUI (asset-store UI library): the inventory of NGUI's examples (InvDatabase, InvBaseItem, InvGameItem, InvEquipment).
// Own code written from the project's callers (EquipItems, EquipRandomItem).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An item template of a database.
/// </summary>
[System.Serializable]
public class InvBaseItem
{
	public int id;
	public string name;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

/// <summary>
/// One instance of a base item, with its rolled quality and level.
/// </summary>
public class InvGameItem
{
	public enum Quality
	{
		Broken,
		Cursed,
		Damaged,
		Worn,
		Sturdy,
		Polished,
		Improved,
		Crafted,
		Superior,
		Enchanted,
		Epic,
		Legendary,
	}

	public InvBaseItem baseItem;
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;

	public InvGameItem (int id, InvBaseItem bi)
	{
		baseItem = bi;
	}
}

/// <summary>
/// A scene's item database. Every awake database is in list until it is destroyed.
/// </summary>
public class InvDatabase : MonoBehaviour
{
	public static List<InvDatabase> list = new List<InvDatabase>();

	public List<InvBaseItem> items = new List<InvBaseItem>();

	void Awake ()
	{
		if (!list.Contains(this)) list.Add(this);
	}

	void OnDestroy ()
	{
		list.Remove(this);
	}

	/// <summary>
	/// The first item with this id in the databases of list, or null.
	/// </summary>
	public static InvBaseItem FindByID (int id)
	{
		foreach (InvDatabase db in list)
		{
			foreach (InvBaseItem bi in db.items)
			{
				if (bi != null && bi.id == id) return bi;
			}
		}
		return null;
	}
}

/// <summary>
/// Items worn by a character: one per base item, so equipping another of the same base item
/// replaces the earlier one.
/// </summary>
public class InvEquipment : MonoBehaviour
{
	List<InvGameItem> mItems = new List<InvGameItem>();

	public List<InvGameItem> equippedItems { get { return mItems; } }

	/// <summary>
	/// Equips item and returns the item it replaced, or null.
	/// </summary>
	public InvGameItem Equip (InvGameItem item)
	{
		if (item == null) return null;
		for (int i = 0; i < mItems.Count; i++)
		{
			if (mItems[i].baseItem == item.baseItem)
			{
				InvGameItem old = mItems[i];
				mItems[i] = item;
				return old;
			}
		}
		mItems.Add(item);
		return null;
	}
}
