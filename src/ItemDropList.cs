/*
 * Parses a drop table written as comma-separated name:chance pairs and draws items from it. Each
 * entry stores its item's design tier minus one, so a design left at the default -1 gets a
 * negative tier that every tier filter accepts. dropAll rolls each entry on its own. dropOne first
 * passes a single gate roll and then picks one entry weighted by chance among the allowed tiers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//掉落表
// 道具名1:掉落率1,道具名2:掉落率2
public class ItemDropList {
	private List<ItemDropRate> dropRateList;

	public ItemDropList(){

	}

	public ItemDropList(string str){
		// A malformed entry, such as one without a colon, is logged here instead of thrown;
		// entries parsed before it stay in the list.
		try{
		  createFrom (str);
		}catch (Exception e){
			Debug.LogError("Error parsing droplist:" + str + e.ToString());
		}
	}

	void Start () {
	
	}

	void Update () {
	
	}

	public List<ItemDropRate> createFrom(string str){
		if (str == null || str == string.Empty) {
			dropRateList = new List<ItemDropRate> (0);
			return dropRateList;
		}
		string[] array = str.Split (',');
		dropRateList = new List<ItemDropRate> (array.Length);
		for (int i = 0; i < array.Length; i++) {
			if (array [i].Trim() == string.Empty)
				continue;	// ignore empty string
			string[] pair = array[i].Split (':');
			string itemName = pair [0].Trim();
			// Design tier 1 is stored as 0, the bottom of the range that dropOne clamps to.
			int itemTire = SingletonMonoBehaviour<Design>.Instance.getItemDesign (itemName).tire - 1;
			// Parsed with the invariant culture, so 0.5 reads the same in every locale.
			ItemDropRate rate = new ItemDropRate (itemName, itemTire, float.Parse (pair [1], System.Globalization.CultureInfo.InvariantCulture));
			dropRateList.Add (rate);
		}
		return dropRateList;
	}

	public void Add(ItemDropList list){
		if (dropRateList == null) {
			dropRateList = new List<ItemDropRate> ();
		}
		dropRateList.AddRange (list.dropRateList);
	}

	public List<string> getAll(){
		if (dropRateList == null)
			return null;
		// Stays null when there are no entries, so callers get null rather than an empty list.
		List<string> nameList = null;
		for (int i = 0; i < dropRateList.Count; i++){
			if (nameList == null)
				nameList = new List<string> ();
				nameList.Add (dropRateList [i].itemName);
		}
		return nameList;
	}

	public List<string> dropAll(){
		if (dropRateList == null)
			return null;
		List<string> nameList = null;
		for (int i = 0; i < dropRateList.Count; i++){
			// Each entry is rolled on its own: with chances 0.5 and 0.2, both, one or neither can
			// drop.
			if (UnityEngine.Random.Range(0.0F, 1.0F) < dropRateList[i].chance) {
				if (nameList == null)
					nameList = new List<string> ();
				nameList.Add (dropRateList [i].itemName);
			}
		}
		return nameList;
	}

	List<ItemDropRate> getRatesInTires(int minTire, int maxTire){
		List<ItemDropRate> ratesInTires = new List<ItemDropRate> ();
		foreach(ItemDropRate item in dropRateList){
			// Both bounds are inclusive, and negative tiers are kept whatever the range.
			if (item.tire < 0 || (item.tire >= minTire && item.tire <= maxTire)) {
				ratesInTires.Add (item);
			}
		}
		return ratesInTires;
	}


	public string dropOne(float rateToDrop){
		var item = dropOne (rateToDrop, 0, Design.MaxTire);
		return item == null ? null : item.itemName;
	}

	public ItemDropRate dropOneDesc(float rateToDrop){
		return dropOne (rateToDrop, 0, Design.MaxTire);
	}

	public ItemDropRate dropOne(float rateToDrop, int minTire, int maxTire){
		if (dropRateList == null)
			return null;
		// Gate roll: with rateToDrop 0.3, a roll of 0.5 returns null before any entry is
		// considered.
		if (UnityEngine.Random.Range (0.0F, 1.0F) > rateToDrop)
			return null;
		//按照概率进行掉落，只掉一个
		//stepA:按照个人出现概率掉落
		minTire = Mathf.Clamp (minTire, 0, Design.MaxTire);
		maxTire = Mathf.Clamp (maxTire, 0, Design.MaxTire);

		List<ItemDropRate> ratesInTires = getRatesInTires (minTire, maxTire);

		float[] chances = new float[ratesInTires.Count];
		for (int i = 0; i < chances.Length; i++)
			chances [i] = ratesInTires [i].chance;
		
		// Weighted pick among the filtered entries; -1 is treated as an empty list.
		int index = RandomExt.chances (chances);
		if (index == -1) {
			Debug.LogWarning ("empty drop list.");
			return null;
		}
		return ratesInTires[index];
	}
}

public class ItemDropRate{
	public string itemName;
	public int tire;
	public float chance;

	public ItemDropRate(){
	}

	public ItemDropRate(string name, int tire, float chance_){
		this.itemName = name;
		this.tire = tire;
		this.chance = chance_;
	}

	/// <summary>
	/// Field order here must match load.
	/// </summary>
	public virtual void save (ES2Writer writer) {
		writer.Write (itemName);
		writer.Write (tire);
		writer.Write (chance);
	}

	public virtual void load (ES2Reader reader){
		itemName = reader.Read<string> ();
		tire = reader.Read<int> ();
		chance = reader.Read<float> ();
	}
}
