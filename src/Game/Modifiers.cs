/*
 * Holds the run-time gameplay adjustments: additive bonuses to base HP and energy, restore speeds
 * and amounts, turret shield settings, a silver reward multiplier, and a timed turret power-up
 * that scales damage and fire rate. Callers change fields and then call the matching do...Changed
 * method, saying whether the value went up, so subscribers can re-read them. update must be called
 * every frame with elapsed time so that a running power-up can expire.
 */
using System;
using GameData;
using UnityEngine;

namespace Game
{
    internal class Modifiers
    {
        public System.Action<Modifiers, bool> onBaseHpChanged;
        public System.Action<Modifiers, bool> onShieldChanged;
        public System.Action<Modifiers, bool> onEnergyChanged;

        public int baseHpAdd = 0;
        public float baseHpRestoreSpeed = 0;
        public float baseHpRestoreAmount = 0;
        
        public int turretShieldHp = 0;
        public float turretShieldSize = 0;
        public float turretShieldSpeed = 0;
        public float turretShieldAmount = 0;

        public float actionCooldown = 0;

        public int energyAdd = 0;
        public float energyRestoreSpeed = 0;
        public float energyRestoreAmount = 0;
        public float energyRestoreSpeedA = 0;
        public float energyRestoreAmountA = 0;
        
        /// <summary>
        /// Applied to the level's silver total when rewards are summed, so 1 leaves it unchanged.
        /// </summary>
        public float mulSilverReward = 1f;
        
        public Modifiers()
        {
            this.damageMult = 1f;
            this.fireRateMult = 1f;
        }

        public void doShieldChanged(bool increased)
        {
            Debug.Log("Modifiers changed: onShieldChanged");
            if (onShieldChanged != null)
            {
                onShieldChanged(this, increased);
            }
        }
        
        public void doEnergyChanged(bool increased)
        {
            Debug.Log("Modifiers changed: onEnergyChanged");
            if (onEnergyChanged != null)
            {
                onEnergyChanged(this, increased);
            }
        }
        
        public void doBaseHpChanged(bool increased)
        {
            Debug.Log("Modifiers changed: doBaseHpChanged");
            if (onBaseHpChanged != null)
            {
                onBaseHpChanged(this, increased);
            }
        }

        public float damageMult { get; private set; }

        public float fireRateMult { get; private set; }

        /// <summary>
        /// A value of -1 means no power-up is running, and update counts down only while this is
        /// positive.
        /// </summary>
        private float _damageMultTimer = -1f;

        /// <summary>
        /// If time is zero or negative, the multipliers are set but never reset, because update
        /// skips the countdown unless the timer is positive.
        /// </summary>
        public void setTurretPowerUp(float damageMult, float fireRateMult, float time)
        {
            this.damageMult = damageMult;
            this.fireRateMult = fireRateMult;
            _damageMultTimer = time;
        }

        public void update(float dt)
        {
            if (_damageMultTimer > 0f)
            {
                _damageMultTimer -= dt;
                // Example: a timer of 0.5 with two frames of dt 0.3 goes to 0.2 and then to -0.1,
                // and the second frame resets both multipliers to 1.
                if (_damageMultTimer <= 0f)
                {
                    _damageMultTimer = -1f;

                    this.damageMult = 1f;
                    this.fireRateMult = 1f;
                }
            }
        }
    }

}
