/*
 * Rebuilds an in-memory item table from a static database query, keyed by item id.
 */
using System;
using System.Collections.Generic;
using XSangoCommon.Datas;

/// <summary>The item table of the static data, by item id.</summary>
public class ItemData
{
    public class Item
    {
        public string id;
        public string name;
        public int type;
        public int price;
    }

    public readonly Dictionary<string, Item> items = new Dictionary<string, Item>();

    public void LoadConfig()
    {
        items.Clear();
        foreach (object[] row in StaticDatabase.Instance.Query("SELECT id, name, type, price FROM item"))
        {
            // A duplicate id overwrites the earlier row. Type and price go through
            // Convert.ToInt32, so the query's numeric column type need not be int.
            items[(string)row[0]] = new Item { id = (string)row[0], name = (string)row[1], type = Convert.ToInt32(row[2]), price = Convert.ToInt32(row[3]) };
        }
    }
}
