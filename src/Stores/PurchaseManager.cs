using System;

namespace Stores
{
	/// <summary>
	/// The in-app store: initialised once, failing when it does not answer within the timeout.
	/// </summary>
	class PurchaseManager
	{
		float _connectionTimeout;

		public PurchaseManager(float connectionTimeout)
		{
			_connectionTimeout = connectionTimeout;
		}

		public bool isInit
		{
			get { throw new NotImplementedException("issue #7"); }
		}

		public void init(Action onSuccess, Action<string> onError)
		{
			throw new NotImplementedException("issue #7");
		}

		public void Update(float dt)
		{
			throw new NotImplementedException("issue #7");
		}
	}
}
