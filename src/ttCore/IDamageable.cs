using UnityEngine;
using GameData;

namespace ttCore
{
	/// <summary>
	/// Anything a bullet can hit. onDamage returns the damage left over.
	/// </summary>
	public interface IDamageable
	{
		GameObject getOnDamageFX();
		int onDamage(int amount, DamageType weaponType = DamageType.None);
	}
}
