public static class DemonsUtils
{
	/* Index of the item in Constants.ITEM_IDS, -1 when it is not there */
	public static int GetItemIndex(string itemID)
	{
		return System.Array.IndexOf(Constants.ITEM_IDS, itemID);
	}
}
