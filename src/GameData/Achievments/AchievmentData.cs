namespace GameData.Achievments
{
	/// <summary>
	/// Reached when its condition has counted count times; pays gold and silver once.
	/// </summary>
	public class AchievmentData : NamedData
	{
		public ACondition condition;
		public int count;
		public int gold;
		public int silver;
	}

	/// <summary>
	/// Base of the conditions. The check that counts for one is Core.Achievments. plus the class
	/// name without its leading A.
	/// </summary>
	public class ACondition
	{
	}

	public class AKillUnitTotal : ACondition
	{
	}

	public class AKillUnitType : ACondition
	{
		public string typeName;
	}

	public class AKillUnitTypes : ACondition
	{
		public string[] types;
	}

	public class ANoBaseDamage : ACondition
	{
	}

	public class ANumUpgrades : ACondition
	{
		public string upgName;
	}

	public class AUseAbility : ACondition
	{
		public string abilityName;
	}

	public class AWinMissions : ACondition
	{
	}
}
