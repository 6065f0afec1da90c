namespace GameStates
{
	/// <summary>
	/// The first state after boot: goes on to the main menu on its first update.
	/// </summary>
	class State_Init : GameState
	{
		public override void activate(object[] args)
		{
		}

		public override void deactivate()
		{
		}

		public override void update(float dt)
		{
			GameManager.S.switchState(GameManager.State.MainMenu);
		}

		public override bool processBack()
		{
			return true;
		}
	}
}
