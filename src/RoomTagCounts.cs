/*
 * Counts how often each string tag has been added, reports zero for tags never seen, and prints
 * the counts as tag:count lines.
 */
using System.Collections.Generic;

namespace Archmage
{
public class RoomTagCounts
{
    Dictionary<string, int> data = new Dictionary<string, int>();

    public int this[string tag]
    {
        // Reading an unseen tag returns 0 without adding it to the dictionary.
        get { return data.ContainsKey(tag) ? data[tag] : 0; }
        set { data[tag] = value; }
    }

    public void Add(string tag)
    {
        if (data.ContainsKey(tag))
            data[tag]++;
        else
            data.Add(tag, 1);
    }

    public override string ToString()
    {
        string s = "";
        // Lines appear in the dictionary's enumeration order.
        foreach (var item in data)
        {
            s += $"{item.Key}:{item.Value}\n";
        }
        return s;
    }
}
}
