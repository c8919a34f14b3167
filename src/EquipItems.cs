using UnityEngine;

/// <summary>
/// Simple script that equips the listed items from the inventory database with random quality and level.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();

			if (eq == null)
				eq = gameObject.AddComponent<InvEquipment>();

			// Quality range is 0 to 11, the upper bound of Random.Range being exclusive for
			// integers.
			int qualities = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int itemID = itemIDs[i];

				InvBaseItem bi = InvDatabase.FindByID(itemID);

				if (bi != null)
				{
					// Each listed item is equipped; unknown IDs are only logged.
					InvGameItem item = new InvGameItem(itemID, bi);
					item.quality = (InvGameItem.Quality)Random.Range(0, qualities);
					item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
					eq.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + itemID);
			}
		}
		// The component removes itself after one run, so the items are equipped only once.
		Object.Destroy(this);
	}
}
