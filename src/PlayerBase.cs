/*
 * Singleton for the player's base. Its HP is one pool split across the buildings in its slots, and
 * it tracks energy with two separate regeneration channels plus HP regeneration. Start loads the
 * base data and the profile's upgrades, spawns the chosen buildings into slots, subscribes to
 * GameWorld's Modifiers and applies them once, so it depends on GameWorld.Awake having run.
 * Buildings report through onBuildingDamage and onBuildingDead, and HP reaching zero calls kill,
 * which ends the level as a loss.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using GameData;
using GameData.Upgrades;
using Game;
using Core;

internal class PlayerBase : MonoBehaviour
{
    public Action<int> onEnergyChanged;

    public int maxHP { get; private set; }

    public int curHP { get; private set; }

    public int maxEnergy { get; private set; }
    public int curEnergy { get; private set; }

    /// <summary>
    /// Timers start at -1, so the first restore needs one extra second. Example: with a period of
    /// 2, the timer passes 2 after 3 seconds. spentEnergy resets the first channel's timer to 0.
    /// </summary>
    private float _energyRestoreTimer = -1f;
    private float _energyRestoreTime = 0f;
    private float _energyRestoreAmount = 0f;
    
    private float _energyRestoreTimerA = -1f;
    private float _energyRestoreTimeA = 0f;
    private float _energyRestoreAmountA = 0f;

    private float _hpRestoreTimer = -1;
    private float _hpRestoreTime = -1;
    private float _hpRestoreAmount = 0f;

    private BaseData _staticData;
    
    private UpgradedData _uData;
    public Transform[] slots;
    private List<BaseBuilding> _aliveBuildings;
    public List<BaseBuilding> aliveBuildings
    {
        get { return _aliveBuildings;}
    }

    private List<BaseBuilding> _deadBuildings;
    
    public static PlayerBase S { get; private set; }

    /// <summary>
    /// Positive while the base ignores damage.
    /// </summary>
    private float _invulnerableTimer = -1f;
    public GameObject baseShield;

    private void Awake()
    {
        if(!Application.isPlaying) return;
        
        S = this;
    }

    // Use this for initialization
    void Start()
    {
        if(!Application.isPlaying) return;
        
        _staticData = GameData.Data.get<BaseData>("base1", DataType.Base);
        // Buildings already under the base object come first in the list, and profile buildings
        // are added after them.
        _aliveBuildings = new List<BaseBuilding>(GetComponentsInChildren<BaseBuilding>());

        var profile = GameManager.currentProfile;
        _uData = profile.getUpgradedData(_staticData);
        curEnergy = maxEnergy = _uData.energy;

        GameWorld.S.modifiers.onEnergyChanged += _updateValues;
        GameWorld.S.modifiers.onBaseHpChanged += _updateHp;

        var usedBuildings = profile.usedBuildings;
        // Building index i goes into slots[i]. Empty names skip their slot, so later buildings
        // keep their slot positions.
        for (int index = 0; index < usedBuildings.Length; index++)
        {
            var bname = usedBuildings[index];
            if(string.IsNullOrEmpty(bname)) continue;
            var staticData = GameData.Data.get<BuildingData>(bname, DataType.Building);
            var u = profile.getUpgradedData(staticData);
            var slot = slots[index];
            var prefab = ttExtensions.createInstance("building/" + staticData.view);
            ttExtensions.addChildResetPRS(slot.gameObject, prefab);
            var b = prefab.GetExistingComponent<BaseBuilding>();
            var bmod = Game.Building.attachBuildingLogic(b, staticData, u);
            UnityEngine.Debug.Log("building created: " + staticData.name + "->" + bmod.GetType().Name);
            slot.name = staticData.name;
			
            _aliveBuildings.Add(b);
            //cache bullets for building            
            if (!string.IsNullOrEmpty(u.bullet))
            {
                var btdata = staticData as BuildingTurretData;
                if (btdata != null)
                {
                    GameWorld.S.cacheBullet(u.bullet, btdata.weapon.bulletSpeed, u.fireRate);
                }
            }
        }
        
        // Calling both handlers once sets max energy and max HP from the upgrade data plus the
        // current bonuses. Passing true fills energy to the maximum.
        _deadBuildings = new List<BaseBuilding>(_aliveBuildings.Count);
        _updateValues(GameWorld.S.modifiers, true);
        _updateHp(GameWorld.S.modifiers, true);
    }

    /// <summary>
    /// The absolute damage already taken is kept across changes. Example: max 100 and current 70
    /// give damage 30; a bonus of 20 makes max 120 and current 90, never below 1. maxHP is then
    /// split across alive buildings at maxHP / count + 1 each, with the last one capped by what is
    /// left: 100 over 3 gives 34, 34 and 32.
    /// </summary>
    void _updateHp(Modifiers m, bool increased)
    {
        var dDamage = maxHP - curHP;
        maxHP = _uData.hp + m.baseHpAdd;
        curHP = Math.Max(1, maxHP - dDamage);
        
        // setup buildings
        if (_aliveBuildings.Count > 0)
        {
            int buildingsCount = _aliveBuildings.Count;
            int baseBuildingHP = maxHP / buildingsCount + 1;
            int hpLeft = maxHP;
            for (int i = 0, l = _aliveBuildings.Count; i < l; i++)
            {
                // Each building keeps the damage it has taken, with at least 1 HP left.
                var bhp = _aliveBuildings[i].damageable;
                int bDamage = bhp.maxHp - bhp.curHp;
                _aliveBuildings[i].init(Math.Min(baseBuildingHP, hpLeft), 0, this);
                bhp.healHp(-Math.Min(bDamage, bhp.maxHp - 1));
                hpLeft -= baseBuildingHP;
            }
            // Shield visibility is refreshed because init re-creates the buildings' HP.
            baseShield.setVisible(isInvulnerable());
        }

        _hpRestoreAmount = m.baseHpRestoreAmount;
        _hpRestoreTime = m.baseHpRestoreSpeed;
    }
    
    /// <summary>
    /// When increased is true, energy is refilled to the new maximum; otherwise it is only clamped
    /// to it. The restore settings are copied from the modifiers as well.
    /// </summary>
    void _updateValues(Modifiers m, bool increased)
    {
        maxEnergy = _uData.energy + m.energyAdd;
        curEnergy = increased ? maxEnergy : Mathf.Min(curEnergy, maxEnergy);
        if (onEnergyChanged != null)
        {
            onEnergyChanged(curEnergy);
        }
        
        _energyRestoreTime = m.energyRestoreSpeed;
        _energyRestoreAmount = m.energyRestoreAmount;
        
        _energyRestoreTimeA = m.energyRestoreSpeedA;
        _energyRestoreAmountA = m.energyRestoreAmountA;
    }
    
    public void kill()
    {
        UnityEngine.Debug.Log("EVENT_LEVEL_FAILED");
        baseShield.setVisible(false);
        GlobalCtx.S.g_playerWin = false;
        _aliveBuildings.Clear();
        _deadBuildings.Clear();
        GameWorld.S.doOnLevelEnded(false);
    }

    void OnDestroy()
    {
        S = null;
    }

    // Update is called once per frame
    void Update()
    {
        // The HP restore period is re-read every frame, so speed changes apply without an event.
        // The restore amount changes only through _updateHp.
        _hpRestoreTime = GameWorld.S.modifiers.baseHpRestoreSpeed;
        float dt = ttCore.GameTime.deltaTime;

        if (_invulnerableTimer > 0f)
        {
            _invulnerableTimer -= dt;
            if (_invulnerableTimer < 0f)
            {
                baseShield.setVisible(false);
            }
        }

        // Time builds up while energy is below max. Whole periods are turned into restores and the
        // remainder is kept. Example: period 2 and timer 4.5 give mult 2, leave the timer at 0.5
        // and add 2 × amount, cut to an integer.
        if (curEnergy < maxEnergy && _energyRestoreTime > 0f)
        {
            _energyRestoreTimer += dt;
            if (_energyRestoreTimer > _energyRestoreTime)
            {
                int mult = (int)(_energyRestoreTimer/_energyRestoreTime);
                _energyRestoreTimer %= _energyRestoreTime;
                if (mult > 0)
                {
                    curEnergy = Math.Min(curEnergy + (int) (mult * _energyRestoreAmount), maxEnergy);
                    if (onEnergyChanged != null)
                    {
                        onEnergyChanged(curEnergy);
                    }
                }
            }
        }
                
        if (curEnergy < maxEnergy && _energyRestoreTimeA > 0f)
        {
            _energyRestoreTimerA += dt;
            if (_energyRestoreTimerA > _energyRestoreTimeA)
            {
                int mult = (int)(_energyRestoreTimerA/_energyRestoreTimeA);
                _energyRestoreTimerA %= _energyRestoreTimeA;
                if (mult > 0)
                {
                    curEnergy = Math.Min(curEnergy + (int) (mult * _energyRestoreAmountA), maxEnergy);
                    if (onEnergyChanged != null)
                    {
                        onEnergyChanged(curEnergy);
                    }
                }
            }
        }
        
        // Regained HP is spread one point at a time, in turns, over damaged alive buildings, and
        // each point lowers g_baseTotalDamage. The outer loop stops when the points run out or
        // when a full pass leaves no building still below its maximum.
        if (curHP < maxHP && _hpRestoreTime > 0f)
        {
            _hpRestoreTimer += dt;
            if (_hpRestoreTimer > _hpRestoreTime)
            {
                int mult = (int)(_hpRestoreTimer/_hpRestoreTime);
                _hpRestoreTimer %= _hpRestoreTime;
                if (mult > 0)
                {
                    var oldHp = curHP;
                    curHP = Math.Min(curHP + (int)(mult * _hpRestoreAmount), maxHP);
                    
                    var hpLeft = curHP - oldHp;
                    int aliveBuildingsCount = _aliveBuildings.Count;
                    while (hpLeft > 0)
                    {
                        bool hasHealed = false;
                        for (int i = 0; i < aliveBuildingsCount; i++)
                        {
                            var b = _aliveBuildings[i];
                            var bhp = b.damageable;
                            if (bhp.curHp < bhp.maxHp)
                            {
                                bhp.healHp(1);
                                hpLeft -= 1;
                                GlobalCtx.S.g_baseTotalDamage--;
                                
                                if(hpLeft == 0) break;
                                if (bhp.curHp < bhp.maxHp)
                                {
                                    hasHealed = true;
                                }
                            }
                        }
                        
                        if(hpLeft == 0) break;

                        if (!hasHealed)
                        {
                            break;
                        }
                    }
                    
                    //revive at first
                    while (hpLeft > 0 && _deadBuildings.Count > 0)
                    {
                        var b = _deadBuildings[_deadBuildings.Count-1];
                        var dh = b.damageable;
                        
                        b.gameObject.SetActive(true);
                        _deadBuildings.RemoveAt(_deadBuildings.Count - 1);
                        _aliveBuildings.Add(b);
                        
                        var toHeal = Math.Min(hpLeft, dh.maxHp);
                        
                        dh.healHp(toHeal);
                        
                        hpLeft -= toHeal;
                        GlobalCtx.S.g_baseTotalDamage -= toHeal;
                    }
                    
                    //if cant heal -> update curHp with restoreded value
                    if (hpLeft > 0)
                    {
                        curHP -= hpLeft;
                    }
                }
            }
        }
    }

    public bool isInvulnerable()
    {
        return _invulnerableTimer > 0f;
    }

    public void setInvulnerable(float time)
    {
        _invulnerableTimer = time;
        baseShield.setVisible(true); 
    }

    /// <summary>
    /// Returns false only while invulnerable, and true otherwise even when HP is already 0. Damage
    /// is clamped to current HP. Example: curHP 10 and damage 25 record 10 damage and call kill.
    /// </summary>
    public bool onBuildingDamage(int damage)
    {
        if (isInvulnerable()) return false;
            
        if (curHP > 0)
        {
            damage = Math.Min(damage, curHP);
            curHP -= damage;
            GlobalCtx.S.g_baseTotalDamage += damage;

            if (curHP <= 0)
            {
                kill();
            }
        }
        
        return true;
    }

    /// <summary>
    /// Only buildings that can be resurrected are kept, and HP regeneration can bring them back.
    /// </summary>
    public void onBuildingDead(BaseBuilding b, bool canResurrect)
    {
        _aliveBuildings.Remove(b);
        if (canResurrect) // restore, if rollback
        {
            _deadBuildings.Add(b);
        }
    }

    /// <summary>
    /// Does nothing when energy is empty or amount is not positive, and energy never drops below 0.
    /// Spending from full restarts the first channel's timer at 0.
    /// </summary>
    public void spentEnergy(int amount)
    {
        Debug.Log(curEnergy + "/" + maxEnergy + " spent=" + amount);
        if (curEnergy > 0 && amount > 0)
        {
            if (curEnergy == maxEnergy)
            {
                _energyRestoreTimer = 0f;
            }

            curEnergy = Math.Max(curEnergy - amount, 0);
            if (onEnergyChanged != null)
            {
                onEnergyChanged(curEnergy);
            }
        }
    }

    /// <summary>
    /// Adds the fixed amount from the base data, capped at maxEnergy. Reaching the maximum resets
    /// the first channel's timer.
    /// </summary>
    public void restoreEnergy()
    {
        GameManager.AnalitycsEvent("EnergyRestore",
            "level", GameManager.currentProfile.getCurrentLevel()
            );
        curEnergy = Math.Min(curEnergy + _staticData.energyRestoreAmount, maxEnergy);
        if (curEnergy == maxEnergy)
        {
            _energyRestoreTimer = 0f;
        }
        if (onEnergyChanged != null)
        {
            onEnergyChanged(curEnergy);
        }
    }

    public int energyRestoreCost
    {
        get { return _staticData.energyRestoreCost; }
    }

    public BaseData staticData
    {
        get { return _staticData; }
    }
}
