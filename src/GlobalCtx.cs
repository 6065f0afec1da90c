/*
 * Scene singleton holding per-mission results and counters that other code reads, such as the win
 * and base-damage checks in achievements, plus hooks for money and upgrade events. Awake publishes
 * it as S and resets the counters; startNewLevel clears them again for each mission.
 */
using System;

using UnityEngine;
using Core;
using System.Collections.Generic;

internal class GlobalCtx : MonoBehaviour
{
	public int nextLevel = -1;

    public bool backFromGame;

    public bool g_playerWin;
    public int g_enemyCount;
    public int g_enemyMaxCount;
    public int g_killCount;
    public int g_silverBonus;
    public int g_goldBonus;
    public int g_baseHPBonus;
    public int g_silverBonusAdd;
    public int g_goldBonusAdd;
    public List<string> g_missionAchievments = new List<string>();

    public int g_baseMaxDamage;
    public int g_baseTotalDamage;

    public bool g_isBaseReward = true;

    public System.Action onMoneyChanged;
    public System.Action<string> onUpgrade;

    public static GlobalCtx S = null;

    public void doOnMoneyChanged()
    {
        // Firing with no subscribers does nothing.
        if(onMoneyChanged != null)
        {
            onMoneyChanged();
        }
    }

    public void doOnUpgrade(string itemName)
    {
        if (onUpgrade != null)
        {
            onUpgrade(itemName);
        }
    }

    void Awake()
    {
        if (!Application.isPlaying)
            return;

        Debug.Log("GlobalCtx: initialize instance");

        S = this;

        startNewLevel();
    }

    public void OnDestroy()
    {
    }

    public void startNewLevel()
    {
        g_playerWin = false;
        g_isBaseReward = true;

        g_enemyCount = 0;
        g_enemyMaxCount = 0;
        g_killCount = 0;
        g_silverBonus = 0;
        g_goldBonus = 0;
        g_silverBonusAdd = 0;
        g_goldBonusAdd = 0;
        g_baseHPBonus = 0;
        g_baseMaxDamage = 0;
        g_baseTotalDamage = 0;

        // A new list is created rather than cleared, so lists handed out earlier keep their
        // contents.
        g_missionAchievments = new List<string>();
    }
}
