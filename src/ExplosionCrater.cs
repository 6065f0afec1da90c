/*
 * A pooled ground crater that stays at full opacity for startFadeTime seconds, then fades its
 * material alpha to zero over fadingTime and frees itself. onBeforeLock restores the original
 * color and restarts the delay. The spawnCrater variants take an object from the pool, parent it
 * under GameWorld.S.sfx via addChildResetPRS, and can also place it just above the ground and
 * scale it.
 */
using ttCore;
using UnityEngine;

public class ExplosionCrater : MonoBehaviour, IPoolObject
{
	public float startFadeTime = 2f;
	public float fadingTime = 10f;
	
	private float _startFadeTimer;

	private Material _material;
	private GameObject _view;
	private Color _color;
	private EnvelopeF _alpha = new EnvelopeF();

	private void Awake()
	{
		_view = transform.GetChild(0).gameObject;
		_material = _view.GetComponent<MeshRenderer>().material;
		// The original color is captured once, so every reuse starts from the prefab's alpha.
		_color = _material.color;
	}

	private void Update()
	{
		float dt = GameTime.deltaTime;
		if (_startFadeTimer > 0)
		{
			_startFadeTimer -= dt;
			if (_startFadeTimer <= 0)
			{
				// Fading starts only when the delay crosses zero. With startFadeTime 2 and
				// fadingTime 10, the crater disappears about 12 seconds after it spawns.
				_alpha.SetWithTime(0, fadingTime);
			}
		}
		if (_alpha.IsFading())
		{
			_alpha.TimePass(dt);
			_material.color = _color.setA(_alpha.Get());
			if (_alpha.JustFinished())
			{
				kill();
			}
		}
	}

	public void kill()
	{
		if (!this.freePoolObject())
		{
			Destroy(gameObject);
		}
	}
	
	public void onBeforeLock()
	{
		gameObject.SetActive(true);
		_material.color = _color;
		_alpha.Set(_color.a);
		_startFadeTimer = startFadeTime;
	}

	public void onBeforeUnlock()
	{
		_startFadeTimer = 0f;
		gameObject.SetActive(false);
	}

	public GameObject spawnCrater()
	{
		GameObject fx = GameWorld.S.pool.lockObj(gameObject);
		GameWorld.S.sfx.addChildResetPRS(fx);
		return fx;
	}

	public GameObject spawnCrater(Vector3 position, float scale)
	{
		GameObject fx = spawnCrater();
		fx.transform.position = position;
		fx.transform.setY(0.05f);
		// Scale multiplies the current local scale.
		fx.transform.localScale *= scale;
		return fx;
	}

	public static GameObject spawnCrater(string craterName)
	{
		GameObject fx = GameWorld.S.pool.lockObj(craterName);
		GameWorld.S.sfx.addChildResetPRS(fx);
		return fx;
	}

	public static GameObject spawnCrater(string craterName, Vector3 position, float scale)
	{
		GameObject fx = spawnCrater(craterName);
		fx.transform.position = position;
		fx.transform.setY(0.05f);
		fx.transform.localScale *= scale;
		return fx;
	}
}
