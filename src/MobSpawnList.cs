/*
 * Builds a pool of mob names from "name:ratio" pairs and a total count, then hands names out at
 * random without replacement. Each name gets totalMobNum times its share of the ratio sum,
 * rounded. A share below one instead gives a single mob with that share as its probability.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MobSpawnList
{
	List<string> mobNames;

	public MobSpawnList(){

	}

	public MobSpawnList(int totalMobNum, string str){
		createFrom(totalMobNum, str);
	}

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void createFrom(int totalMobNum, string str){
		if (str == null || str == string.Empty)
		{
			mobNames =  new List<string>(0);
			return;
		}

		string[] strParts = str.Split(new char[] { ',' });

		mobNames = new List<string>();

		// create array from string
		string[] strArray = new string[strParts.Length];
		float[] ratios = new float[strParts.Length];
		float sum = 0.0f;
		for (int i = 0; i < strParts.Length; i++)
		{
			if (strParts[i].Trim() == string.Empty)
			{
				continue;
			}
			string[] parts = strParts[i].Split(new char[] { ':' });
			strArray[i] = parts[0].Trim();
			var r = float.Parse(parts[1]);
			ratios[i] = r;
			sum += r;
		}

		// create list from array by sum and ratio
		string names = string.Empty;
		for (int i = 0; i < strArray.Length; i++)
		{
			// With a total of 10 and "Zombie:3,Dog:1", the sum is 4: Zombie gets 7.5 and Dog 2.5,
			// and since Mathf.RoundToInt rounds halves to even, that makes 8 and 2.
			float ideaNum = totalMobNum * (ratios[i] / sum);
			int num = 0;
			if (ideaNum < 1)
			{
				// A total of 2 with a 1:9 ratio gives the first name 0.2, which is a 20% chance of
				// one mob.
				num = RandomExt.Float() < ideaNum ? 1 : 0;
			}
			else
			{
				num = Mathf.RoundToInt(ideaNum);
			}

			for (int j = 0; j < num; j++)
			{
				mobNames.Add(strArray[i]);
				names += strArray[i] + ",";
			}
		}

		Debug.Log("Created Mob List:" + names);
	}

	public string spawnOne(){
		if (mobNames == null || mobNames.Count == 0){
			Debug.LogWarning("empty drop list.");
			return string.Empty;
		}
		// The picked name is removed, so each entry is handed out at most once. An empty pool logs
		// a warning and returns an empty string.
		var index = RandomExt.Int(mobNames.Count);
		var t = mobNames[index];
		mobNames.RemoveAt(index);
		return t;
	}

	public void Replace(string srcName, string destName, float chance){
		for (int i = 0; i < mobNames.Count; i++)
        {
			// Each matching entry is replaced on its own roll against chance.
			if (mobNames[i] == srcName && RandomExt.Float() < chance)
			{
				mobNames[i] = destName;
			}
		}
	}

    public void Shuffle()
    {
		RandomExt.shuffle(mobNames);
	}

	public void Add(string mobName){
		mobNames.Add(mobName);
	}

	public bool Contains(string mobName){
        return mobNames.Contains(mobName);
	}

	public bool IsEmpty(){
		return mobNames.Count == 0;
	}
}
