using GameData;
using GameData.Upgrades;

namespace Game
{
	/// <summary>
	/// Logic class of an ability, found from its data as a building's logic is.
	/// </summary>
	interface IAbility
	{
	}

	/// <summary>
	/// An ability that applies at once.
	/// </summary>
	interface IAbilityApplier
	{
		void apply(AbilityData data, UpgradedData p);
	}

	/// <summary>
	/// An ability dropped with a TargetPointer: applied to every enemy within its radius.
	/// </summary>
	interface IAreaAbilityApplier
	{
		void beforeApply(TargetPointer pointer, AreaAbilityData data, UpgradedData p);
		void applyToEnemy(TargetPointer pointer, AreaAbilityData data, UpgradedData p, Enemy obj);
		void afterApply(TargetPointer pointer, AreaAbilityData data, UpgradedData p);
	}

	/// <summary>
	/// State of a cell of GameWorld.mineGrid.
	/// </summary>
	enum MineGrid
	{
		Empty,
		Mine
	}
}
