/*
 * Stores enemy stat rows as a Unity asset: Mobs is a ScriptableObject whose dataArray holds one
 * MobsData record per row, plus hidden SheetName and WorksheetName strings. Each MobsData keeps
 * its values in private serialized fields behind plain get/set properties. Unity saves the fields
 * with the asset, while code reads and writes through the properties. OnEnable swaps a missing
 * array for an empty one, so callers can loop over dataArray without a null check.
 */
using System;
using UnityEngine;

[Serializable]
public class Mobs : ScriptableObject
{
    /// <summary>
    /// Null on a fresh instance until OnEnable runs. Nothing here resizes it, so its length is
    /// whatever was serialized or assigned.
    /// </summary>
    public MobsData[] dataArray;

    /// <summary>
    /// Serialized but hidden in the Inspector. Starts as an empty string rather than null, and
    /// WorksheetName follows the same rule.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    public string SheetName = string.Empty;

    [SerializeField]
    [HideInInspector]
    public string WorksheetName = string.Empty;

    /// <summary>
    /// Unity calls this when the asset is created or loaded. An array that already exists is left
    /// untouched, even when it is empty.
    /// </summary>
    void OnEnable()
    {
        if(dataArray == null)
        {
            dataArray = new MobsData[0];
        }
    }

}


/// <summary>
/// Marked Serializable so Unity can store an array of these inside the Mobs asset. The properties
/// pass values straight through with no checks, so negatives, nulls and out-of-range numbers are
/// all accepted as given.
/// </summary>
[Serializable]
public class MobsData
{
	public string Cnname
	{
			get { return cnname; }
			set { cnname = value; }
	}
	[SerializeField]
	private string cnname;

	/// <summary>
	/// The backing field is called name, but MobsData is a plain class and not a
	/// UnityEngine.Object, so it has no inherited name to clash with.
	/// </summary>
	public string Name
	{
			get { return name; }
			set { name = value; }
	}
	[SerializeField]
	private string name;

	public string Otherform
	{
			get { return otherform; }
			set { otherform = value; }
	}
	[SerializeField]
	private string otherform;

	public string Nametype
	{
			get { return nametype; }
			set { nametype = value; }
	}
	[SerializeField]
	private string nametype;

	/// <summary>
	/// The enum-typed fields BIOTYPE, CAMP and MOBAISTATE are serialized by value, like the ints
	/// and strings around them.
	/// </summary>
	public BioType BIOTYPE
	{
			get { return biotype; }
			set { biotype = value; }
	}
	[SerializeField]
	private BioType biotype;

	public Camp CAMP
	{
			get { return camp; }
			set { camp = value; }
	}
	[SerializeField]
	private Camp camp;

	public string Sprite
	{
			get { return sprite; }
			set { sprite = value; }
	}
	[SerializeField]
	private string sprite;

	public int Lvl
	{
			get { return lvl; }
			set { lvl = value; }
	}
	[SerializeField]
	private int lvl;

	public int Hp
	{
			get { return hp; }
			set { hp = value; }
	}
	[SerializeField]
	private int hp;

	public int Viewdistance
	{
			get { return viewdistance; }
			set { viewdistance = value; }
	}
	[SerializeField]
	private int viewdistance;

	public float Movespeed
	{
			get { return movespeed; }
			set { movespeed = value; }
	}
	[SerializeField]
	private float movespeed;

	public float Attackspeed
	{
			get { return attackspeed; }
			set { attackspeed = value; }
	}
	[SerializeField]
	private float attackspeed;

	public int Attackbonus
	{
			get { return attackbonus; }
			set { attackbonus = value; }
	}
	[SerializeField]
	private int attackbonus;

	public int AC
	{
			get { return ac; }
			set { ac = value; }
	}
	[SerializeField]
	private int ac;

	public MobAiState MOBAISTATE
	{
			get { return mobaistate; }
			set { mobaistate = value; }
	}
	[SerializeField]
	private MobAiState mobaistate;

	public int Attackrange
	{
			get { return attackrange; }
			set { attackrange = value; }
	}
	[SerializeField]
	private int attackrange;

	public string Bullet
	{
			get { return bullet; }
			set { bullet = value; }
	}
	[SerializeField]
	private string bullet;

	public int Exp
	{
			get { return exp; }
			set { exp = value; }
	}
	[SerializeField]
	private int exp;

	public int Gold
	{
			get { return gold; }
			set { gold = value; }
	}
	[SerializeField]
	private int gold;

	public int Gold2
	{
			get { return gold2; }
			set { gold2 = value; }
	}
	[SerializeField]
	private int gold2;

	public string Droplist
	{
			get { return droplist; }
			set { droplist = value; }
	}
	[SerializeField]
	private string droplist;

	public string Alertspeech
	{
			get { return alertspeech; }
			set { alertspeech = value; }
	}
	[SerializeField]
	private string alertspeech;

	public string Turnspeech
	{
			get { return turnspeech; }
			set { turnspeech = value; }
	}
	[SerializeField]
	private string turnspeech;

	public string Cndesc
	{
			get { return cndesc; }
			set { cndesc = value; }
	}
	[SerializeField]
	private string cndesc;
}
