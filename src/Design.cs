/*
 * Holds game tuning values as constants and static tables: action durations, durability losses,
 * drop rates, level and tier layout, boss and guardian names, and speech lines. The tier helpers
 * divide a zero-based level index by LevelPerTire. Per-level tables carry eighteen rows, and
 * per-tier tables carry six names, which matches the eighteen-level count TotalLevel uses outside
 * early access.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class Design : SingletonMonoBehaviour<Design> {
	/// <summary>
	/// Compared with TICK at 1000, equipping or waking at 2000 takes twice as long as a move, and
	/// dropping at 500 takes half as long.
	/// </summary>
	public const int TICK=1000;
	public const int TIME_TO_MOVE=1000;
	public const int TIME_TO_ATTACK=1000;
	public const int TIME_TO_THROW=1000;
	public const int TIME_TO_PICK_UP=1000;
	public const int TIME_TO_EQUIPMENT=2000;
	public const int TIME_TO_USE_ITEM=1000;
	public const int TIME_TO_DROP=500;
	public const int TIME_TO_WAKE_UP=2000;
	public const int TIME_TO_OPEN_CHEST=1000;
	public const int TIME_TO_APPLY_INFECTION=4000;
	public const int NPC_ROBOT_LIFE_TIME=9999000;
	public const int HERO_ROBOT_LIFE_TIME=100000;
	public const int LEVEL_INTRO_ID=9000000;
	public const int BOSS_TALK_ID=8000000;
	public const int DURABILITY_LOSS_THROW_TO_ACTOR=6;
	public const int DURABILITY_LOSS_THROW_TO_GROUND=1;
	public const int DURABILITY_LOSS_ATTACK=2;
	public const int DURABILITY_LOSS_DEFEND=2;
	public const int DurabilityLoss_Activate=60;
	public const int MIN_MOBS_TO_RESPAWN_MORE=8;
	public const int AttractRange=5;
	public const float PetAttackRecuce=0.5f;
	public const float PetDamageIncrease=2f;
	public const float HPInfectedReborn=0.2f;
	private bool loaded;
	public const string MobLarvaName="Larva";
	public const string ItemEggName="Egg";
	public const string LightStickName="Light Stick";
	public const string FlashlightName="Flashlight";
	public const string DeadBodyName="Scarecrow";
	public const string ZombieCamouflage="Zombie Makeup";
	public const string HumanCamouflage="Human Makeup";
	public const string HologramName="Holographic Ray";
	public const string DeathRayName = "Death Ray";
	public const string GoldName="Gold";
	//allies mobs
	public List<string> HumanMobNames;
	public List<string> ZombieMobNames;
	//rougelike
	public static int TotalLevel = Build.isEarlyAccess?6:18;
	/// <summary>
	/// Integer division maps a level index to its tier: indices 0 to 2 give 0, 3 to 5 give 1, and
	/// 17 gives 5.
	/// </summary>
	public static int getLevelTire(int levelIndex){
		return levelIndex/LevelPerTire;
	}
    /// <summary>
    /// Applies the same mapping to the level index currently held by World.
    /// </summary>
    public static int CurrentTire() {
		return World.instance.LevelIndex/LevelPerTire;
	}
	/// <summary>
	/// The last level of each tier is the boss level. With LevelPerTire at 3, indices 2, 5 and 8
	/// return true, since (2+1)%3 is 0, while index 3 gives 4%3 = 1 and returns false.
	/// </summary>
	public static bool isBossLevel(){
		return (World.instance.LevelIndex+1)%LevelPerTire == 0;
	}
	public const int TotalZombieLevel=15;
	/// <summary>
	/// TotalTireNum equals 18 / LevelPerTire, and MaxTire is the largest tier getLevelTire returns,
	/// which is 5 for index 17.
	/// </summary>
	public const int TotalTireNum=6;
	public const int MaxTire=5;
	public const int TotalZombieTireNum=5;
	public const int LevelPerTire=3;
    public const float TileRandomVisualChance = 0.03f;
	//item drop
	public const int BagCapacity=47;
	#region chest
	public const float HighGrassDropRate = 0.15f;
	/// <summary>
	/// Eighteen identical rows of three values, one row per level index 0 to 17 of the full run.
	/// </summary>
	public static float[][] standardRoomChances = new float[][] {
		new float[]{20, 5, 2}, new float[]{20, 5, 2}, new float[]{20, 5, 2}, 
		new float[]{20, 5, 2}, new float[]{20, 5, 2}, new float[]{20, 5, 2}, 
		new float[]{20, 5, 2}, new float[]{20, 5, 2}, new float[]{20, 5, 2}, 
		new float[]{20, 5, 2}, new float[]{20, 5, 2}, new float[]{20, 5, 2}, 
		new float[]{20, 5, 2}, new float[]{20, 5, 2}, new float[]{20, 5, 2}, 
		new float[]{20, 5, 2}, new float[]{20, 5, 2}, new float[]{20, 5, 2},
	};
	/// <summary>
	/// Eighteen rows, each holding the single value 1.
	/// </summary>
	public static float[][] connectionRoomChances = new float[][] {
		new float[]{1}, new float[]{1}, new float[]{1}, new float[]{1}, 
		new float[]{1}, new float[]{1}, new float[]{1}, new float[]{1}, 
		new float[]{1}, new float[]{1}, new float[]{1}, new float[]{1}, 
		new float[]{1}, new float[]{1}, new float[]{1}, new float[]{1}, 
		new float[]{1}, new float[]{1},
	};
	#endregion
	#region mobDrop
	/// <summary>
	/// These rates are written as fractions of one, so 0.35 reads as 35 percent.
	/// </summary>
	public const float MobDropRate=0.05f;
	public const float MobGoldDropRate=0.35f;
	public const float HumanDropSerumChance=0.1f;
	public const float ZombieDropBrainChance=0.15f;
	public const float ZombieDropStrangeBrainChance=0.04f;
	#endregion
	#region globalItemDrop
	public const int GlobalItemDropPerMob=4;
	public const int ItemDropPerGrass=1;
	public const float VendorChancePerLevel=0.2f;
	#endregion
    public const int MaxAttribute = 200;
    public const int MaxHeroSpeed = 300;
    public const int MaxHeroAC = 100;
    public const float CharActionAnimTime = 0.1f;
    //tips
    public static readonly string[] gameoverTips={
        "Avoid fighting a horde.",
        "Choose your weapons wisely.",
        "Use Antiserum wisely.",
        "Small Antiserums are more efficient to zombies.",
        "Throwing a melee weapon can deal a lot of damage.",
        "Find more allies.",
        "Accept the fact that you are infected.",
        "Take advantage of your infection state.",
    };
    /// <summary>
    /// Six names, as many as TotalTireNum, so any tier index 0 to 5 from getLevelTire stays within
    /// range.
    /// </summary>
    public static string[] BossNamePerTire = new string[]{ "Assassin","Rocker","Pharaoh","Joker","Commando","President" };
	/// <summary>
	/// Eighteen values, one per level index 0 to 17. They begin at 100 and end at 20, 15 and 10
	/// across the final tier.
	/// </summary>
	public static int[] zombieCampChance =new int[]{ 
	    100, 100, 95, 90,
	    85, 90, 90, 85,
        90, 90, 85, 90,
	    85, 80, 70, 20,
	    15 ,10
	};
	/// <summary>
	/// Also six entries, one for each tier index, matching BossNamePerTire.
	/// </summary>
	public static readonly string[] GuardianMobForEachTire = { "Witch", "Butcher", "Polize Offizz", "Bodyguarbie", "Zombie Mechanic", "Death Worm" };
	public static string[] TurnBackToHumanSpeech={
		"The Antiserum works",
		"I feel healthy!",
		"Great!",
		"HP restoring!",
		"Infection under control!",
	};
	public static string[] HumanToUnhealthySpeech={
		"I'm unhealthy",
		"Infection increasing!",
		"Use Antiserum to reduce infection ",
		"I'm losing control",
		"I feel bad",
		"I need Antiserum",
		"Deadly infected!",
		"Flesh smell good~",
		"What does human flesh taste like?",
		"I'm turning",
	};
	public static string[] ZombieToUnhealthySpeech={
		"That's better",
		"Am I cured?",
		"I need more Antiserum",
		"It's better",
		"Humans won't hunt me now",
	};
	public static string[] TurnToZombieSpeech={
		"Amazing feeling~",
		"Grrr~~!",
		"I want to infect others",
		"I'm losing HP",
		"Flesh~~",
		"Brains~~",
		"Lost my mind",
		"Where are the livings~~",
		"Let's build a horde!",
	};
}
