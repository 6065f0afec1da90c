using UnityEngine;

using ttCore;

/// <summary>
/// Shield for player base
/// </summary>
class Shield : MonoBehaviour, IDamageable
{
	public int hp = 100;

	public GameObject getOnDamageFX ()
	{
		return null;
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// Returns the whole amount as overflow, so this shield absorbs none of it.
	/// </summary>
	public int onDamage (int amount, GameData.DamageType weaponType = GameData.DamageType.None)
	{
		return amount;
	}

}
