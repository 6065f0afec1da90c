using System;
using com.obletix;
using ttCore;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	/// <summary>
	/// The game scene ("game") and the prefabs a level loads. The field seen from above: the base's
	/// buildings at x -50 (slots at z 20, 0, -20; its core behind at x -56), the player's turret at
	/// x -40, enemies coming in from x 55 and stopping in the moving area x 0..40. No art: each
	/// object is blank but for the components the code reads (colliders are spheres).
	/// </summary>
	public static class GameScene
	{
		public static void register()
		{
			GameObject gm = make("GameManager", null, typeof(GameManager), typeof(AdManager), typeof(SoundManager));
			Resources.registerPrefab("core/GameManager", gm);

			GameObject pc = make("playerControl", null, typeof(PlayerControl));
			GameObject shield = make("shield", pc, typeof(TurretShield), typeof(MeshRenderer));
			shield.transform.localPosition = new Vector3(4f, 0f, 0f);
			collider(shield, 1f, false);
			make("turrets", pc, typeof(ttGizmoView));
			Resources.registerPrefab("player/playerControl", pc);

			foreach (string n in new[] { "turret_minigun", "turret_cannon" })
				Resources.registerPrefab("player/" + n, turret(n, 1f));
			foreach (string n in new[] { "tank_gun", "boss_gun" })
				Resources.registerPrefab("turret/" + n, turret(n, 0f));
			foreach (string n in new[] { "minigun", "cannon", "b_minigun", "b_cannon", "b_aa", "enemy_small", "enemy_shell", "enemy_laser" })
				Resources.registerPrefab("bullet/" + n, make(n, null, typeof(BulletBase), typeof(MeshRenderer)));

			GameObject expl = Resources.Load("fx/small_explosion") as GameObject;
			ExplosionCrater crater = Resources.Load<ExplosionCrater>("fx/crater");
			foreach (string n in new[] { "turret_minigun", "turret_cannon", "turret_aa", "shield_gen", "energy_gen", "hp_gen", "speedup" })
			{
				GameObject b = n.StartsWith("turret") ? turret(n, 0f) : make(n, null);
				b.AddComponent<DamageableObject>();
				BaseBuilding bb = b.AddComponent<BaseBuilding>();
				bb.explosionPrefab = expl;
				bb.explosionCraterPrefab = crater;
				b.AddComponent<MeshRenderer>();
				collider(b, 6f, true);
				Resources.registerPrefab("building/" + n, b);
			}

			enemy("scout", 1.5f, true);
			enemy("walker", 2f, true);
			enemy("tank", 2f, false);
			enemy("boss", 3f, false);

			SceneManager.registerScene("game", build);
		}

		static GameObject make(string name, GameObject parent, params Type[] types)
		{
			GameObject go = new GameObject(name);
			if (parent != null)
				go.transform.SetParent(parent.transform, false);
			else
				go.SetActive(false);
			foreach (Type t in types)
				go.AddComponent(t);
			return go;
		}

		static void collider(GameObject go, float radius, bool trigger)
		{
			SphereCollider c = go.AddComponent<SphereCollider>();
			c.radius = radius;
			c.isTrigger = trigger;
		}

		/// <summary>
		/// A turret view: ChildTurret with one shoot point 1.5 ahead (+x); a collider of that
		/// radius when it is not 0.
		/// </summary>
		static GameObject turret(string name, float radius)
		{
			GameObject go = make(name, null, typeof(MeshRenderer));
			GameObject view = go;
			if (name.StartsWith("turret_") && radius == 0f)
				view = make("gun", go, typeof(MeshRenderer));
			ChildTurret t = view.AddComponent<ChildTurret>();
			GameObject sp = make("shoot", view, typeof(ShootPointRef));
			sp.transform.localPosition = new Vector3(1.5f, 0f, 0f);
			t.shootPosition = new[] { sp.GetComponent<ShootPointRef>() };
			if (radius > 0f)
				collider(go, radius, false);
			return go;
		}

		/// <summary>
		/// An enemy: with a built-in turret the body is the gun, else its weapon view goes onto
		/// the WeaponRef "turret1".
		/// </summary>
		static void enemy(string name, float radius, bool builtin)
		{
			GameObject go = builtin ? turret(name, radius) : make(name, null, typeof(MeshRenderer));
			if (!builtin)
			{
				collider(go, radius, false);
				make("turret1", go, typeof(WeaponRef));
			}
			make("trail", go, typeof(Sfx.Landscape.TrailRef));
			go.AddComponent<LostPolygon.SwiftShadows.SwiftShadow>();
			go.AddComponent<DamageableObject>();
			Enemy e = go.AddComponent<Enemy>();
			e.builtinTurret = builtin;
			e.explosionPrefab = Resources.Load("fx/small_explosion") as GameObject;
			e.explosionCraterPrefab = Resources.Load<ExplosionCrater>("fx/crater");
			Resources.registerPrefab("enemy/" + name, go);
		}

		/// <summary>
		/// The camera, the world (GameWorld and its WorldParams), the base and the HUD (its field and
		/// buttons).
		/// </summary>
		static void build()
		{
			GameObject cam = Scenes.root("Main Camera");
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0f, 50f, 0f);
			cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			cam.AddComponent<EZCameraShake.CameraShaker>();
			Camera c = cam.AddComponent<Camera>();
			c.orthographic = true;
			c.orthographicSize = 34f;

			GameObject pb = Scenes.root("PlayerBase");
			pb.SetActive(false);
			pb.transform.position = new Vector3(-50f, 0f, 0f);
			PlayerBase p = pb.AddComponent<PlayerBase>();
			p.slots = new Transform[3];
			for (int i = 0; i < 3; i++)
			{
				p.slots[i] = make("slot" + i, pb).transform;
				p.slots[i].localPosition = new Vector3(0f, 0f, 20f - 20f * i);
			}
			p.baseShield = make("baseShield", pb, typeof(Shield), typeof(MeshRenderer));
			// The base's own building, behind the slots: it has no logic, so when destroyed it is
			// only put away, and the base's HP regeneration revives it.
			GameObject core = make("core", pb, typeof(DamageableObject), typeof(BaseBuilding), typeof(MeshRenderer));
			core.transform.localPosition = new Vector3(-6f, 0f, 0f);
			collider(core, 4f, true);

			GameObject w = Scenes.root("GameWorld");
			w.SetActive(false);
			WorldParams wp = w.AddComponent<WorldParams>();
			wp.playerPositionX = -40f;
			wp.playerPositionFromZ = -25f;
			wp.playerPositionToZ = 25f;
			wp.enemySpawnX = 55f;
			wp.worldSize = new Bounds(Vector3.zero, new Vector3(120f, 20f, 70f));
			wp.activeSize = new Bounds(Vector3.zero, new Vector3(120f, 20f, 70f));
			wp.enemyMovingArea = new Bounds(new Vector3(20f, 0f, 0f), new Vector3(40f, 20f, 50f));
			w.AddComponent<GameWorld>();
			w.SetActive(true);
			pb.SetActive(true);

			GameObject hud = Scenes.root("HUD");
			hud.AddComponent<UICamera>();
			UICamera.fallThrough = make("field", hud, typeof(GameHUD));
			button(UICamera.fallThrough, "WeaponSwitch", 380f).AddComponent<WindowButton>();
			button(UICamera.fallThrough, "EnergyRestore", 500f).AddComponent<WindowButton>();
			GameObject ab = button(UICamera.fallThrough, "Ability", 640f);
			ab.SetActive(false);
			UICamera.fallThrough.GetComponent<GameHUD>().abilityButton = ab.AddComponent<AbilityButton>();
		}

		/// <summary>
		/// A HUD button along the bottom edge, below the enemies' lanes; depth 0 keeps it under
		/// any window opened over the game.
		/// </summary>
		static GameObject button(GameObject hud, string name, float x)
		{
			GameObject go = make(name, hud);
			go.transform.localPosition = new Vector3(x, 45f, 0f);
			UISprite s = go.AddComponent<UISprite>();
			s.width = 100;
			s.height = 80;
			return go;
		}
	}
}
