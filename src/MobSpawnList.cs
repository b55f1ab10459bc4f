/*
 * Turns a name:ratio table into a fixed pool of mob names sized to a target total, then hands
 * names out by random draw without replacement. Each name's share is its ratio over the sum of all
 * ratios. Replace can later swap names in the pool by chance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//刷怪表
// 怪物名1:比例1,怪物名2:比例2
public class MobSpawnList {
	private List<string> mobNames;

	public MobSpawnList(){
	}

	public MobSpawnList(int totalMobNum, string str){
		createFrom (totalMobNum, str);
	}

	void Start () {
		
	}

	void Update () {
		
	}

	public void createFrom(int totalMobNum, string str){
		if (str == null || str == string.Empty) {
			mobNames = new List<string> (0);
			return ;
		}
		string[] entries = str.Split (',');
		mobNames = new List<string> ();
		string[] names = new string[entries.Length];
		float[] rates = new float[entries.Length];

		float totalRate = 0.0f;

		for (int i = 0; i < entries.Length; i++) {
			if (entries [i].Trim() == string.Empty)
				continue;	// ignore empty string
			string[] pair = entries[i].Split (':');
			names [i] = pair [0].Trim();
			float rate = float.Parse (pair [1]);
			rates [i] = rate;
			totalRate += rate;
		}

		string createList = string.Empty;
		//create
		for (int i = 0; i < names.Length; i++) {
			// For 10 mobs from rat:3,bat:1, rat gets 7.5, which rounds to 8, and bat gets 2.5,
			// which rounds to 2, because Mathf.RoundToInt rounds halves to even.
			float count = totalMobNum * (rates [i] / totalRate);
			int round = 0;

			if (count < 1.0f){
				// A share under one mob is kept once when the random roll falls below it.
				round = RandomExt.Float() < count ? 1 : 0;
			}else{
				round = Mathf.RoundToInt (count);
			}

			for (int j = 0; j < round; j++) {
				mobNames.Add (names [i]);
				createList += names [i] + ",";
			}
		}
		Debug.Log ("Created Mob List:" + createList);
	}

	public string spawnOne(){
		if (mobNames == null || mobNames.Count == 0) {
			Debug.LogWarning ("empty drop list.");
			return string.Empty;
		}
		int index = RandomExt.Int (mobNames.Count);
		string name = mobNames [index];
		// Removing the drawn name means each pool entry spawns only once.
		mobNames.RemoveAt (index);
		return name;
	}

	//根据概率将原本手动放置的怪物替换为另外一类怪物
	public void Replace(string srcName, string destName, float chance){
		for(int i = 0; i < mobNames.Count; i++){
			// Each matching entry is rolled separately, so some may stay unchanged.
			if (mobNames [i] == srcName && RandomExt.Float () < chance)
				mobNames [i] = destName;
		}
	}

	public void Shuffle(){
		RandomExt.shuffle<string> (mobNames);
	}

	/// <summary>
	/// Requires createFrom to have run first; until then the pool is null.
	/// </summary>
	public void Add(string mobName) {
		mobNames.Add (mobName);
	}

	public bool Contains(string mobName){
		return mobNames.Contains (mobName);
	}
}
