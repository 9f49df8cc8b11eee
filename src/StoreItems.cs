/*
 * Wraps a string key in a serializable class that converts implicitly both ways. It also gives
 * static lookups into the item list of a StoreItems asset, which is loaded from Resources the
 * first time it is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class StoreGoodsKey
{
	public string Key;

	public static implicit operator StoreGoodsKey(string value)
	{
		return new StoreGoodsKey
		{
			Key = value
		};
	}

	public static implicit operator string(StoreGoodsKey value)
	{
		// Converting a null StoreGoodsKey to a string throws.
		return value.Key;
	}
}

[CreateAssetMenu(fileName = "Assets/Resources/StoreItemsAsset", menuName = "GameConfigs/Base/StoreItemsAsset", order = 1)]
public class StoreItems : ScriptableObject
{
	private static StoreItems _current;

	public List<StoreItem> All;

	static StoreItems current
	{
		get
		{
			return _current ?? Init();
		}
	}

	static StoreItems Init()
	{
		// Takes the first StoreItems asset found anywhere under Resources. If there is none,
		// indexing throws.
		_current = Resources.LoadAll<StoreItems>(string.Empty)[0];
		return _current;
	}

	public static int GetCountItems
	{
		get
		{
			return current.All.Count;
		}
	}

	public static StoreItem Get(int id)
	{
		return current.All[id];
	}

	public static StoreItem Get(string key)
	{
		// Returns the first match on duplicate keys and null when no key matches. GetId returns -1
		// in that case.
		return current.All.Find((x) => x.key == key);
	}

	public static int GetId(string key)
	{
		return current.All.FindIndex((x) => x.key == key);
	}

	public static List<string> AllKeys
	{
		get
		{
			return current.All.Select((x) => x.key).ToList();
		}
	}

	[Serializable]
	public class StoreItem
	{
		public string key;
		public Sprite ico;
		public MyProductType productType;
		public int countGoods;
		public TypeGoods typeGoods;
	}
}
