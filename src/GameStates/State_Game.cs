using System;

namespace GameStates
{
	class State_Game : GameState
	{
		public override void activate(object[] args)
		{
			throw new NotImplementedException("issue #4");
		}

		public override void deactivate()
		{
			throw new NotImplementedException("issue #4");
		}

		public override void update(float dt)
		{
			throw new NotImplementedException("issue #4");
		}

		public override bool processBack()
		{
			throw new NotImplementedException("issue #4");
		}
	}
}
