/*
 * A pooled weapon view that always allows rotation, shows itself when locked from the pool, hides
 * when unlocked, and tints its child meshes through Enemy.setMeshColor.
 */
using ttCore;
using UnityEngine;

class ChildTurret : WeaponView, IPoolObject
{
	private MeshRenderer[] _meshes;

	public override bool canRotate
	{
		get { return true; }
	}

	public void kill()
	{
		this.freePoolObject();
	}

	public void onBeforeLock()
	{
		gameObject.SetActive(true);
	}

	public void onBeforeUnlock()
	{
		gameObject.SetActive(false);
	}
	
	public void setColor(Color c)
	{
		// The mesh lookup appears both here and in Start because either may run first; Enemy calls
		// setColor right after taking the turret from the pool.
		if (_meshes == null)
		{
			_meshes = GetComponentsInChildren<MeshRenderer>();
		}
		Enemy.setMeshColor(_meshes, c);
	}
	
	protected override void Start()
	{
		if (_meshes == null)
		{
			_meshes = GetComponentsInChildren<MeshRenderer>();
		}
		base.Start();
	}
}
