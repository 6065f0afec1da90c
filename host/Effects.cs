using System;
using Sfx.Landscape;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The effect prefabs and the managers GameWorld loads: GlobalPrefabs with its effect groups,
	/// enemy colours and cache lists, the mines and the area abilities' pointers, TrailsManager2,
	/// BarManager. There is no art here: each effect is a blank object with the components its
	/// code reads.
	/// </summary>
	public static class Effects
	{
		public static void register()
		{
			Scenes.prefab<TrailsManager2>("core/TrailsManager2");
			Scenes.prefab<BarManager>("core/BarManager");

			GameObject aoe = explode("fx/aoe_explosion", 0.6f);
			GameObject mineExpl = explode("fx/mine_explosion", 0.5f);
			GameObject final = explode("fx/final_explosion", 1f);
			GameObject stun = particles("fx/stun_explosion", 1f);
			GameObject enemyStun = particles("fx/enemy_stun", 1f);
			GameObject mineStun = particles("fx/mine_explosion_stun", 1f);
			GameObject small = particles("fx/small_explosion", 0.5f);
			ExplosionCrater crater = make("fx/crater", typeof(ExplosionCrater), typeof(MeshRenderer)).GetComponent<ExplosionCrater>();

			GlobalPrefabs g = Scenes.prefab<GlobalPrefabs>("core/GlobalPrefabs");
			g.aoeFX = new Ability_AOE_FX();
			g.aoeFX.aoeExplosionFX = aoe;
			g.aoeFX.aoeExplosionCraterPrefab = crater;
			g.stunFX = new Ability_Stun_FX();
			g.stunFX.stunExplosionFX = stun;
			g.stunFX.enemyStunFX = enemyStun;
			g.mineFX = new Ability_Mines_FX();
			g.mineFX.mineExplosive = mine("mine/explosive", typeof(MineExplosive));
			g.mineFX.mineFreezing = mine("mine/freezing", typeof(MineFreezing));
			g.mineFX.mineExplosionFX = mineExpl;
			g.mineFX.mineExplosionStunFX = mineStun;
			g.endGameExplosionFX = new EndGame_FX();
			g.endGameExplosionFX.fxPrefab = final;
			g.endGameExplosionFX.fxSmallPrefabs = new GameObject[] { small };
			g.endGameExplosionFX.fxSmallScale = new Vector2(0.5f, 1.5f);
			g.endGameExplosionFX.craterPrefab = crater;
			g.endGameExplosionFX.craterScale = 2f;

			// The area abilities' TargetPointers, "pointer/" + AreaAbilityData.view.
			make("pointer/aoe_pointer", typeof(TargetPointer), typeof(MeshRenderer));
			make("pointer/stun_pointer", typeof(TargetPointer), typeof(MeshRenderer));

			g.colorNames = new string[] { "green", "red", "blue", "black" };
			g.colors = new Color[] { new Color(0.3f, 0.9f, 0.3f, 1f), new Color(0.9f, 0.25f, 0.2f, 1f), new Color(0.3f, 0.5f, 1f, 1f), new Color(0.2f, 0.2f, 0.2f, 1f) };
			g.cachedObjects = new string[] { "fx/crater", "mine/explosive", "mine/freezing" };
			g.cachedSfx = new string[] { "fx/aoe_explosion", "fx/mine_explosion", "fx/final_explosion" };
			g.cachedSuriken = new string[] { "fx/stun_explosion", "fx/enemy_stun", "fx/mine_explosion_stun", "fx/small_explosion" };
		}

		/// <summary>
		/// A mine: set off by what touches its trigger (radius 1.5).
		/// </summary>
		static GameObject mine(string path, Type type)
		{
			GameObject go = new GameObject(path.Substring(5));
			go.SetActive(false);
			go.AddComponent(type);
			SphereCollider c = go.AddComponent<SphereCollider>();
			c.radius = 1.5f;
			c.isTrigger = true;
			Resources.registerPrefab(path, go);
			return go;
		}

		/// <summary>
		/// A sprite explosion: Explode on the root, its animation (of that length) on child 0.
		/// </summary>
		static GameObject explode(string path, float duration)
		{
			GameObject go = make(path, typeof(Explode), typeof(tk2dSpriteAnimator));
			go.GetComponentInChildren<tk2dSpriteAnimator>(true).defaultClip.duration = duration;
			return go;
		}

		static GameObject particles(string path, float duration)
		{
			GameObject go = make(path, typeof(ParticleSystem), null);
			go.GetComponent<ParticleSystem>().duration = duration;
			return go;
		}

		/// <summary>
		/// A prefab with a root component and, when childType is given, a child "view" with that one.
		/// </summary>
		static GameObject make(string path, Type rootType, Type childType)
		{
			GameObject go = new GameObject(path.Substring(path.IndexOf('/') + 1));
			go.SetActive(false);
			go.AddComponent(rootType);
			if (childType != null)
			{
				GameObject view = new GameObject("view");
				view.transform.SetParent(go.transform, false);
				view.AddComponent(childType);
			}
			Resources.registerPrefab(path, go);
			return go;
		}
	}
}
