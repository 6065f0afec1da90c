/*
 * Scene-set world layout: the player's X and Z range, the enemy spawn X, and bounds for the world,
 * active and enemy moving areas. clampPlayerZ accepts the range ends in either order, so from 50
 * and to -50 clamps 70 to 50; startingPlayerZ is the midpoint.
 */
using UnityEngine;


class WorldParams : MonoBehaviour
{
	public float		playerPositionX = 100;
	public float		playerPositionFromZ = -50;
	public float		playerPositionToZ = 50;
	public float		enemySpawnX = 100;

	public Bounds		worldSize = new Bounds ();

	public Bounds		activeSize = new Bounds ();

	public Bounds		enemyMovingArea = new Bounds ();

	public float		clampPlayerZ (float z)
	{
		float minZ = Mathf.Min (playerPositionFromZ, playerPositionToZ);
		float maxZ = Mathf.Max (playerPositionFromZ, playerPositionToZ);
		return Mathf.Max (minZ, Mathf.Min (z,maxZ));
	}
	public float		startingPlayerZ
	{
		get
		{
			return (playerPositionFromZ + playerPositionToZ) / 2f;
		}
	}
}
