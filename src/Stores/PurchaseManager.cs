using System;
using Services;
using UnityEngine;

namespace Stores
{
	/// <summary>
	/// The in-app store: initialised once, failing when it does not answer within the timeout.
	/// </summary>
	class PurchaseManager
	{
		float _connectionTimeout;
		float _waited;
		bool _isInit;
		bool _waiting;
		Action _onSuccess;
		Action<string> _onError;

		public PurchaseManager(float connectionTimeout)
		{
			_connectionTimeout = connectionTimeout;
		}

		public bool isInit
		{
			get { return _isInit; }
		}

		public void init(Action onSuccess, Action<string> onError)
		{
			_onSuccess = onSuccess;
			_onError = onError;
			_waited = 0;
			_waiting = true;
			Debug.Log("Store: connecting");
			BillingStandIn.initialize(new string[0], onInitialized, onFailed);
		}

		void onInitialized()
		{
			if (!_waiting)
				return;
			_waiting = false;
			_isInit = true;
			Debug.Log("Store: ready");
			if (_onSuccess != null)
				_onSuccess();
		}

		void onFailed(string error)
		{
			if (!_waiting)
				return;
			_waiting = false;
			Debug.Log("Store: " + error);
			if (_onError != null)
				_onError(error);
		}

		/// <summary>
		/// Counts the time the store has not answered; past the timeout the init fails.
		/// </summary>
		public void Update(float dt)
		{
			if (!_waiting)
				return;
			_waited += dt;
			if (_waited >= _connectionTimeout)
				onFailed("no answer within " + _connectionTimeout + " s");
		}
	}
}
