/*
 * Plays the visuals of one shot at a barrel point: barrel recoil, a muzzle light flash, a pooled
 * fire effect and an optional spin. makeShoot starts these, and Update fades the light and eases
 * the barrel back with game time. With autostart on, it fires again whenever the recoil is not
 * running; WeaponView turns autostart off and calls makeShoot itself.
 */
using UnityEngine;

using ttCore;

/// <summary>
/// shooting point gameobject
/// </summary>
class ShootPointRef : MonoBehaviour
{
	public GameObject	barrelObj = null;
	public GameObject	fireSFX = null;

	public float	deltaMove = -0.5f;
	public float	shootAnimTime = 0.25f;
	public float	lightAnimTime = 0.1f;
	public bool	autostart = true;

	EnvelopeF	_animation = null;
	Vector3		_srcPos;
	Vector3		_destPos = Vector3.zero;

	Light		_light = null;
	EnvelopeF	_lightAnim = null;
	float		_lightPower = 0f;

	ttRotate	_rotation = null;

	// Use this for initialization
	void Start ()
	{
		if (!Application.isPlaying)
			return;
		if (barrelObj != null)
		{
			_animation = new EnvelopeF ();
			_srcPos = barrelObj.transform.localPosition;
			_destPos = transform.TransformPoint (new Vector3 (deltaMove, 0, 0));
			// The recoil offset is deltaMove along this point's local x, turned into the barrel
			// parent's local space as a difference of two points, so only direction and length
			// remain.
			_destPos = barrelObj.transform.parent.InverseTransformPoint (_destPos) - barrelObj.transform.parent.InverseTransformPoint (transform.position);
		}

		_light = GetComponent<Light> ();
		if (_light != null)
		{
			_light.enabled = false;
			_lightPower = _light.intensity;
			_lightAnim = new EnvelopeF (0);
		}

		// init rotation
		_rotation = GetComponent<ttRotate> ();
		if (_rotation != null)
		{
			// Rotation is held until beginShoot, so the spin runs only while firing.
			_rotation.autostart = false;
			_rotation.stop ();
		}
	}
	public void beginShoot ()
	{
		if (_rotation != null)
			_rotation.play ();
	}
	public void endShoot ()
	{
		if (_rotation != null)
			_rotation.stop ();
	}
	public void makeShoot ()
	{
		if (_animation != null)
		{
			// The envelope resets to 0 and is set to reach 1 over shootAnimTime; the barrel jumps
			// to the recoiled position now and Update eases it back.
			_animation.SetWithTime (0f);
			_animation.SetWithTime (1f, shootAnimTime);

			barrelObj.transform.localPosition = _srcPos + _destPos;
		}
		if (_light != null)
		{
			_light.enabled = true;
			_light.intensity = _lightPower;
			// The light starts at its original intensity and fades to 0 over lightAnimTime.
			_lightAnim.Set (_lightPower);
			_lightAnim.SetWithTime (0f, lightAnimTime);
		}
		if (fireSFX != null)
		{
			// old particle fx
			if (fireSFX.GetComponent<ParticleSystem> () == null)
			{
				// Effects without a ParticleSystem come from sfxPool under the sfx root; particle
				// systems come from surikenPool under the bullets root and are started explicitly.
				var inst_fx = GameWorld.S.sfxPool.lockObj (fireSFX);
				GameWorld.S.sfx.addChildResetPRS (inst_fx);
				inst_fx.transform.position = transform.position;
				inst_fx.alignAs (transform);
				inst_fx.SetActive (true);
			}
			else // new shuriken particle fx
			{
				var inst_fx = GameWorld.S.surikenPool.lockObj (fireSFX);
				GameWorld.S.bullets.addChildResetPRS (inst_fx);
				inst_fx.transform.position = transform.position;
				inst_fx.alignAs (transform);
				inst_fx.SetActive (true);

				var pfx = inst_fx.GetComponent<ParticleSystem> ();
				pfx.Play ();
			}
		}
	}
	// Update is called once per frame
	void Update ()
	{
		if (!Application.isPlaying)
			return;
		if (autostart && _animation != null && !_animation.IsFading ())
			makeShoot ();

		var dt = GameTime.deltaTime;
		if (_lightAnim != null && _lightAnim.IsFading ())
		{
			_lightAnim.TimePass (dt);
			if (_lightAnim.JustFinished ())
			{
				_light.enabled = false;
			}
			else
				_light.intensity = _lightAnim.Get ();
		}


		if (_animation == null || !_animation.IsFading ())
			return;
		_animation.TimePass (dt);

		// SmoothStep eases the return: v 0 keeps full recoil and v 1 is back at _srcPos.
		float v = Mathf.SmoothStep (0f, 1f, _animation.Get ());
		barrelObj.transform.localPosition = Vector3.Lerp (_srcPos + _destPos, _srcPos, v);
	}

}
