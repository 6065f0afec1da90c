/*
 * Scatters mines over a grid laid across the enemy moving area when the ability fires. Each mine
 * takes a free cell of the shared GameWorld mine grid, marks it occupied and lowers the shared
 * empty count. The mine's onKill callback frees the cell and raises the count again, so the grid
 * and the counter stay in step. The upgrade count and the number of free cells both cap how many
 * mines are placed.
 */
using UnityEngine;


using ttCore;
using GameData;


namespace Game
{
	class Ability_Mines : Game.IAbility, Game.IAbilityApplier
	{
		public void apply (AbilityData data, GameData.Upgrades.UpgradedData p)
		{
			var d = (AbilityMinesData)data;

			var grid = GameWorld.S.mineGrid;


			var gw = d.gridX;
			var gh = d.gridZ;
			var b = GameWorld.S.enemyMovingArea;
			// The area is divided into gridX+1 by gridZ+1 steps, so mines sit on interior lines
			// and never on the edges; e.g. width 60 with gridX 5 gives cellW 10 and x offsets 10
			// to 50.
			float cellW = b.size.x / (gw + 1);
			float cellH = b.size.z / (gh + 1);

			var stepOff = b.min.toX0Z ();

			AudioClipExtension.Play(SoundDB.sound.mines_field_01);

			int mineCount = System.Math.Min (p.count, GameWorld.S.mineGridEmptyCount);

			// Integer Random.Range excludes its upper bound, so expMines is 0 to mineCount-1; with
			// the i <= expMines test below, the first mine placed is always explosive and the
			// later ones may freeze.
			int expMines = Random.Range (0, mineCount);

			for (int i = 0; i < mineCount; ++i)
			{
				int gridIndex = GetNextFreeSpace (5);
				if (gridIndex == -1)
				{
					Debug.LogWarning ("No free space for mines!");
					break;
				}
				// Row-major index: gridIndex 7 with gw 5 gives gx 3 and gz 2.
				int gx = gridIndex % gw + 1;
				int gz = gridIndex / gw + 1;

				// Jitter stays within 10% of the smaller cell side, so mines never reach a
				// neighbouring cell.
				Vector2 jitter = Random.insideUnitCircle * Mathf.Min(cellW, cellH) * 0.1f;
				var pos = stepOff + new Vector3 (gx * cellW + jitter.x, 0, gz * cellH + jitter.y);

				grid [gridIndex] = MineGrid.Mine;
				GameWorld.S.mineGridEmptyCount--;

				// instantiate
				GameObject obj;
				MineBase mb;
				if (i <= expMines)
				{
					obj = GameWorld.S.pool.lockObj (GlobalPrefabs.S.mineFX.mineExplosive);
					mb = obj.GetComponent<MineExplosive> ();
					var me = (MineExplosive)mb;
					me.setExplosiveMine (p.radius, p.damage);
				}
				else
				{
					obj = GameWorld.S.pool.lockObj (GlobalPrefabs.S.mineFX.mineFreezing);
					mb = obj.GetComponent<MineFreezing> ();
					var me = (MineFreezing)mb;
					me.setFreezingMine (p.radius, p.duration);
				}
				mb.onKill = () =>
				{
					grid [gridIndex] = MineGrid.Empty;
					GameWorld.S.mineGridEmptyCount++;
				};

				GameWorld.S.mines.addChildResetPRS (obj);
				obj.transform.position = pos;
			}
		}
		/// <summary>
		/// Tries tryCount random cells, then scans from the last random pick with wrap-around, so
		/// any empty cell is found; -1 comes back only when no cell is empty.
		/// </summary>
		int GetNextFreeSpace (int tryCount)
		{
			var grid = GameWorld.S.mineGrid;
			int ret = 0;
			while (tryCount-- > 0)
			{
				ret = Random.Range (0, grid.Length);
				if (grid [ret] == MineGrid.Empty)
					return ret;
			}
			for (int i = 0; i < grid.Length; ++i)
			{
				int r = (i + ret) % grid.Length;
				if (grid [r] == MineGrid.Empty)
					return r;
			}
			return -1;
		}
	}
}
