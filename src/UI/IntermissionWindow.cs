using UnityEngine;

namespace UI
{
	/// <summary>
	/// The result of the mission just played, from GlobalCtx, with the achievements it completed;
	/// "Continue" returns to the main menu.
	/// </summary>
	class IntermissionWindow : WindowView
	{
		public UILabel result;
		public UILabel kills;
		public UILabel gold;
		public UILabel silver;
		public UILabel achievments;

		public override void open(object[] args)
		{
			GlobalCtx ctx = GlobalCtx.S;
			result.text = ctx.g_playerWin ? "Victory" : "Defeat";
			kills.text = "Kills: " + ctx.g_killCount + " / " + ctx.g_enemyMaxCount;
			gold.text = "Gold: " + (ctx.g_goldBonus + ctx.g_goldBonusAdd);
			silver.text = "Silver: " + (ctx.g_silverBonus + ctx.g_silverBonusAdd);
			achievments.text = "Achievements: " + (ctx.g_missionAchievments.Count > 0 ? string.Join(", ", ctx.g_missionAchievments) : "none");
			Debug.Log("Intermission: " + result.text + ", " + kills.text + ", " + gold.text + ", " + silver.text + ", " + achievments.text);
		}

		public override void onClick(string button)
		{
			GameManager.S.switchState(GameManager.State.MainMenu);
		}
	}
}
