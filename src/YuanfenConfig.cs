/*
 * Fills yuanfens from every row of the static relation table, keyed by id; it needs StaticDatabase
 * ready, because Query throws before that.
 */
using System;
using System.Collections.Generic;
using XSangoCommon.Datas;

/// <summary>The hero relations (yuanfen) of the static data, by id.</summary>
public class YuanfenConfig
{
    public class Yuanfen
    {
        public int id;
        public string name;
        public int[] heroes;
    }

    public readonly Dictionary<int, Yuanfen> yuanfens = new Dictionary<int, Yuanfen>();

    public void LoadAllYuanfen()
    {
        yuanfens.Clear();
        foreach (object[] row in StaticDatabase.Instance.Query("SELECT id, name, heroes FROM relation"))
        {
            int id = Convert.ToInt32(row[0]);
            // heroes is split on commas, so "101,102" gives {101, 102}; a repeated id keeps the
            // last row read.
            yuanfens[id] = new Yuanfen { id = id, name = (string)row[1], heroes = Array.ConvertAll(((string)row[2]).Split(','), int.Parse) };
        }
    }
}
