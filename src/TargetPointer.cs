/*
 * Drag-to-aim marker for area abilities, taken from a pool. init pauses game time, loops the
 * ability's sound, scales the marker to the radius and takes over the current touch so that drags
 * reach it. A release outside any UI widget applies the ability at the marker: with enough energy,
 * beforeApply, applyToEnemy for each Enemy in a sphere overlap and afterApply run in that order,
 * then onUsed. The marker is then given back, and its unlock hook unpauses time and stops the
 * sound.
 */
using UnityEngine;
using ttCore;


class TargetPointer : MonoBehaviour, IPoolObject
{
	Game.IAreaAbilityApplier _applier;
	GameData.AreaAbilityData _data;
	GameData.Upgrades.UpgradedData _uData;
	System.Action<GameData.AbilityData, GameData.Upgrades.UpgradedData> _onUsed;

	int mTouchID = int.MinValue;


	// Use this for initialization
	void Start ()
	{
	}

	public void init (Game.IAreaAbilityApplier applier, GameData.AreaAbilityData data, GameData.Upgrades.UpgradedData uData, System.Action<GameData.AbilityData, GameData.Upgrades.UpgradedData> onUsed)
	{
		_applier = applier;
		_data = data;
		_uData = uData;
		_onUsed = onUsed;

		GameTime.gamePaused = true;

		SoundManager.instance.PlaySoundLooped (SoundDB.sound.getSound(_data.view));
		// Scale is the diameter on x and z: radius 3 gives 6.
		transform.localScale = new Vector3 (_uData.radius * 2f, 1f, _uData.radius * 2f);

		// The previously pressed object is told its press ended before this object becomes the
		// pressed and dragged target.
		UICamera.Notify (UICamera.currentTouch.pressed, "OnPress", false);
		UICamera.currentTouch.pressed = gameObject;
		UICamera.currentTouch.dragged = gameObject;
		// Later events are handled only for this touch id; int.MinValue means none.
		mTouchID = UICamera.currentTouchID;
		_updatePosition ();
	}
	void _applyAtPos ()
	{
		// Without enough energy nothing is applied, but the pointer is still released afterwards.
		if (PlayerBase.S.curEnergy >= _uData.energy)
		{
			var cl = Physics.OverlapSphere (transform.position, _uData.radius);
			_applier.beforeApply (this, _data, _uData);
			for (int i = 0, cnt = cl.Length; i < cnt; ++i)
			{
				var e = cl [i].GetComponent<Enemy> ();
				if (e != null)
				{
					_applier.applyToEnemy (this, _data, _uData, e);
				}
			}
			_applier.afterApply (this, _data, _uData);
			if (_onUsed != null)
				_onUsed (_data, _uData);
		}
	}
	public void onBeforeLock ()
	{
		mTouchID = int.MinValue;
		gameObject.SetActive (true);
	}
	public void onBeforeUnlock ()
	{
		GameTime.gamePaused = false;
		mTouchID = int.MinValue;
		gameObject.SetActive (false);
		if (_data != null)
			SoundManager.instance.stopPlayingSound (SoundDB.sound.getSound(_data.view));
	}

	void _updatePosition ()
	{
		var pos = UICamera.currentTouch.pos;

		Vector3 wp;
		if (GameWorld.S.pointerToX0Z (pos, out wp))
		{
			transform.localPosition = new Vector3 (wp.x, 0.1f, wp.z);
		}
	}
	void OnDrag (Vector2 delta)
	{
		if (!enabled || mTouchID != UICamera.currentTouchID)
			return;
		_updatePosition ();
	}
	void OnPress (bool pressed)
	{
		// A release without a drag gets no OnDragEnd, so it ends the pointer here as any release does.
		if (!pressed)
			OnDragEnd ();
	}
	void OnDragEnd ()
	{
		if (!enabled || mTouchID != UICamera.currentTouchID)
			return;

		_updatePosition ();
		mTouchID = int.MinValue;

		var ho = UICamera.hoveredObject;
		// A release over a UI widget cancels the ability.
		if (ho == null || ho.GetComponent<UIWidget> () == null)
			_applyAtPos ();

		if (!this.freePoolObject ())
			Destroy (gameObject);
	}
}
