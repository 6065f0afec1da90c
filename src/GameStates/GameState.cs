namespace GameStates
{
	/// <summary>
	/// One state of GameManager (State_&lt;GameManager.State name&gt;), built by reflection with a
	/// public parameterless constructor. processBack returns false to let the app quit.
	/// </summary>
	abstract class GameState
	{
		public abstract void activate(object[] args);
		public abstract void deactivate();
		public abstract void update(float dt);
		public abstract bool processBack();
	}
}
