/*
 * Serializable holders of effect prefabs and settings, grouped by use: area blast, stun, mines,
 * the UI upgrade effect and the end-of-game effects. Being [Serializable], they can appear as
 * inspector fields of Unity components.
 */
using System;
using UnityEngine;
using Core;

 [Serializable]
 public class Ability_AOE_FX
    {
        public GameObject aoeExplosionFX;
        public ExplosionCrater aoeExplosionCraterPrefab;
    }
    [Serializable]
    public class Ability_Stun_FX
    {
        public GameObject stunExplosionFX;
        public GameObject enemyStunFX;
    }
    [Serializable]
    public class Ability_Mines_FX
    {
        public GameObject mineExplosive;
        public GameObject mineFreezing;
        public GameObject mineExplosionFX;
        public GameObject mineExplosionStunFX;
    }
    [Serializable]
    public class UI_FX
    {
        public GameObject upgradeOpened;
    }
    [Serializable]
    public class EndGame_FX
    {
        public GameObject fxPrefab;
        public GameObject[] fxSmallPrefabs;
        /// <summary>
        /// These defaults apply until other values are assigned: scale (1,1), crater scale 1, three
        /// plays over three seconds.
        /// </summary>
        public Vector2 fxSmallScale = Vector2.one;
        public ExplosionCrater craterPrefab;
        public float craterScale = 1.0f;
        public int playCount = 3;
        public float totalPlayTime = 3.0f;
    }
