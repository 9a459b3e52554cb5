/*
 * Parses a comma-separated list of "name:chance" pairs into ItemDropRate entries, storing each
 * item's design tier minus one. dropAll rolls every entry on its own against its chance. dropOne
 * first rolls rateToDrop to decide whether anything drops at all, then picks one entry, using
 * chance as a weight, among the entries whose tier falls in a range.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ItemDropList
{
    List<ItemDropRate> dropRateList;

    public ItemDropList(){

    }

    // e.g. Sword:2.1,Shield:5.1
    public ItemDropList(string str){
        // Parse errors are logged and swallowed, which can leave dropRateList null or only partly
        // filled.
        try{
            createFrom(str);
        }catch(System.Exception e)
        {
            Debug.LogError("Error parsing droplist:" + str + e.ToString());
        }
    }

	void Start () {
	
	}
	
	void Update () {
	
	}

    public List<ItemDropRate> createFrom(string str){
        // Even with this empty list, getAll and dropAll return null, because they create their
        // result list only on the first name.
        if (str == null || str == string.Empty)
        {
            dropRateList = new List<ItemDropRate>(0);
            return dropRateList;
        }

		string[] strParts = str.Split(new [] { ',' });

        dropRateList = new List<ItemDropRate>(strParts.Length);

        for (int i = 0; i < strParts.Length; i++)
        {
            // Blank entries, such as the one after a trailing comma in "Sword:2.1,", are skipped.
            if (strParts[i].Trim() == string.Empty)
            {
                continue;
            }
            string[] parts = strParts[i].Split(new [] { ':' });
            string n = parts[0].Trim();
            // Stored as one less than the design's tier, so a design tier of 0 becomes -1, which
            // getTempList accepts in any range.
            int tire = SingletonMonoBehaviour<Design>.Instance.getItemDesign(n).tire - 1;
            ItemDropRate idr = new ItemDropRate(n, tire, float.Parse(parts[1]));

            dropRateList.Add(idr);
        }
        return dropRateList;
    }

    /// <summary>
    /// Appends the other list's entries, so both lists then share the same ItemDropRate objects.
    /// </summary>
    public void Add(ItemDropList list){
        if (dropRateList == null)
        {
            dropRateList = new List<ItemDropRate>();
        }
        if (list.dropRateList != null)
        {
            dropRateList.AddRange(list.dropRateList);
        }
    }

    public List<string> getAll()
    {
        if (dropRateList == null)
        {
            return null;
        }

        List<string> names = null;

        for (int i = 0; i < dropRateList.Count; i++)
        {
            if (names == null)
            {
                names = new List<string>();
            }
            names.Add(dropRateList[i].itemName);
        }
        return names;
    }

    public List<string> dropAll()
    {
        if (dropRateList == null)
        {
            return null;
        }

        List<string> names = null;

        for (int i = 0; i < dropRateList.Count; i++)
        {
            if (UnityEngine.Random.Range(0.0f, 1.0f) < dropRateList[i].chance){
                if (names == null){
                    names = new List<string>();
                }
                names.Add(dropRateList[i].itemName);
            }
        }
        return names;
    }

    List<ItemDropRate> getTempList(int minTire, int maxTire)
    {
        List<ItemDropRate> temp = new List<ItemDropRate>();
        foreach (var i in dropRateList)
        {
            if (i.tire < 0 || (i.tire >= minTire && i.tire <= maxTire)) // <0: regardless the tire, drop always.
            {
                temp.Add(i);
            }
        }
        return temp;
    }

    /// <summary>
    /// Searches every tier from 0 to MaxTire and returns only the name, or null when nothing drops.
    /// </summary>
    public string dropOne(float rateToDrop = 1f){
        
        var ret = this.dropOne(rateToDrop, 0, Design.MaxTire);
        return ret == null ? null : ret.itemName;
    }

    public ItemDropRate dropOneDesc(float rateToDrop)
    {
        return this.dropOne(rateToDrop, 0, Design.MaxTire);
    }

    /// <summary>
    /// min max tire
    /// </summary>
    /// <returns>The one with tire.</returns>
    /// <param name="rateToDrop">Rate to drop.</param>
    /// <param name="minTire">Min tire.</param>
    /// <param name="maxTire">Max tire.</param>
    public ItemDropRate dropOne(float rateToDrop, int minTire, int maxTire){
        
        if (dropRateList == null)
        {
            return null;
        }
        // to drop or not
        if (UnityEngine.Random.Range(0.0f, 1.0f) > rateToDrop){
            return null;
        }

        // Out-of-range bounds are pulled back into 0..MaxTire, so a minTire of -2 becomes 0.
        minTire = Mathf.Clamp(minTire, 0, Design.MaxTire);
        maxTire = Mathf.Clamp(maxTire, 0, Design.MaxTire);

        List<ItemDropRate> tempList = getTempList(minTire, maxTire);

        float[] chances = new float[tempList.Count];
        for (int i = 0; i < chances.Length; i++)
        {
            chances[i] = tempList[i].chance;
        }

        int n = RandomExt.chances(chances);
        // A result of -1 counts as no pick and is logged as an empty list.
        if (n == -1){
            Debug.LogWarning("empty drop list.");
            return null;
        }
        return tempList[n];
    }
}

public class ItemDropRate
{
    public string itemName;
    public int tire;
    public float chance;

    public ItemDropRate(){}

    public ItemDropRate(string name, int tire, float chance_)
    {
        itemName = name;
        this.tire = tire;
        chance = chance_;
    }
    #region Save and Load
    /// <summary>
    /// The write order must match the read order in load.
    /// </summary>
    public virtual void save(ES2Writer writer)
    {
        writer.Write(itemName);
        writer.Write(tire);
        writer.Write(chance);
    }

    public virtual void load(ES2Reader reader)
    {
        itemName = reader.Read<string>();
        tire = reader.Read<int>();
        chance = reader.Read<float>();
    }
    #endregion
}
