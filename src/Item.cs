/*
 * Inventory item value type. Its constructor takes the icon for the key from the main GUI and
 * keeps health and hunger values only for CONSUMIBLE items; every other type stores zero.
 */
using System.Xml.Serialization;

public struct Item
{
	public enum Type
	{
		CONSUMIBLE = 0,
		MATERIAL,
		STATUS,
		POTION,
		UTIL,
		SPECIAL
}

	public string key;

	public Type type;

	public UnityEngine.Sprite icon;

	public int health_value;

	public int hungry_value;

	public Item(string _key, Type _type, int _health_value = 0, int _hungry_value = 0)
	{
		key = _key;

		type = _type;

		icon = MainActivity.getInstance().Main_GUI.getItemIcon(key);

		if(_type == Type.CONSUMIBLE)
		{
			health_value = _health_value;
			hungry_value = _hungry_value;
		}
		else
		{
			health_value = 0;
			hungry_value = 0;
		}

	}
}
