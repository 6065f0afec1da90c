/*
 * A pooled sprite explosion. Locking it restarts its animation from the first frame, and when the
 * animation completes it returns itself to the pool, or is destroyed if that fails.
 */
using ttCore;
using UnityEngine;

class Explode : MonoBehaviour, IPoolObject
{
	private tk2dSpriteAnimator _anim;
	private GameObject _view;

	private void Awake()
	{
		_view = transform.GetChild(0).gameObject;
		_anim = _view.GetComponent<tk2dSpriteAnimator>();
		_anim.playAutomatically = false;
		
		_anim.AnimationCompleted += (a, c) =>
		{
			if (!this.freePoolObject())
			{
				Destroy(gameObject);
			}
		};
	}

	public void onBeforeLock()
	{
		gameObject.SetActive(true);
		_anim.PlayFrom(0);
	}

	public void onBeforeUnlock()
	{
		_anim.Stop();
		gameObject.SetActive(false);
	}
}
