using System;

namespace GameStates
{
	class State_Init : GameState
	{
		public override void activate(object[] args)
		{
			throw new NotImplementedException("issue #6");
		}

		public override void deactivate()
		{
			throw new NotImplementedException("issue #6");
		}

		public override void update(float dt)
		{
			throw new NotImplementedException("issue #6");
		}

		public override bool processBack()
		{
			throw new NotImplementedException("issue #6");
		}
	}
}
