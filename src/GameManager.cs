/*
 * Singleton running the top-level state machine and shared services. Awake publishes the instance
 * as S, loads data and profiles, and builds one GameState per State value by reflection;
 * switchState deactivates the current state and activates the requested one with arguments. Update
 * passes frame time to the active state and routes Escape to its back handling. The class also
 * schedules reminder notifications on pause or destroy, copies cloud profiles into empty local
 * slots, and wraps analytics, store setup, tutorials and the achievements UI.
 */
using com.obletix;
using common;
using Core;
using Core.Achievments;
using GameStates;
using Stores;
using System;
using System.Collections.Generic;
using System.Reflection;
using UI;
using UnityEngine;
using UnityEngine.Analytics;


internal class GameManager : MonoBehaviour
{
    public enum State
    {
        Init,
        MainMenu,
        Intermission,
        LoadingGame,
        Game,

        /// <summary>
        /// _COUNT sizes the state array and bounds the reflection loop, so every value before it
        /// needs a matching GameStates class.
        /// </summary>
        _COUNT,

        /// <summary>
        /// NOTINIT is only the starting id and has no state object; passing it to switchState would
        /// index the array with -1.
        /// </summary>
        NOTINIT = -1
    }

	State _currentStateId = State.NOTINIT;

    GameState[] _gameStates;
    GameState _currentState;

    bool _pauseGameByError = false;
    public ProfileManager profiles;
    public WindowManager windowManager;
    public PurchaseManager purchaseManager;

    public GPGSManager gpgsManager = new GPGSManager();

    public GameManager()
    {
    }

    private bool _notificationsSent = false;

    public static GameManager S = null;

    public State currentStateId
	{
        get { return _currentStateId; }
	}

    public static Profile currentProfile
    {
        get { return S.profiles == null ? null : S.profiles.getCurrent(); }
    }

    //---------------------------------------
    public static bool isGameStarted { get; set; }


    //---------------------------------------
    void Awake()
    {
        if (!Application.isPlaying) return;

        Debug.Log("GameManager: initialize instance");
        Debug.Log("Application.persistentDataPath=" + Application.persistentDataPath);

        S = this;

        GameData.Data.create();

        // GlobalCtx and GlobalPrefabs are created from prefabs only when no instance has
        // registered itself yet.
        if (GlobalCtx.S == null)
				ttExtensions.createInstance("core/GlobalCtx");
		if (GlobalPrefabs.S == null)
			ttExtensions.createInstance("core/GlobalPrefabs");

        profiles = new ProfileManager();
        profiles.load();

        windowManager = new WindowManager();

		int count = (int)State._COUNT;
		_gameStates = new GameState[count];
		
		for(int i = 0; i < count; ++i)
		{
			// For example, State.MainMenu resolves to GameStates.State_MainMenu; a missing class
			// stops startup with an exception, and each class needs a public parameterless
			// constructor.
			string name = "GameStates.State_" + ((State)i).ToString();
            Type type = Type.GetType(name);
            if (type == null)
            {
                throw new System.Exception("Type not found: " + name);
            }
            ConstructorInfo ci = type.GetConstructor(new Type[0]);
            _gameStates[i] = ci.Invoke(new object[0]) as GameState;
        }

        // While isGameStarted is still false and no profile is selected, slot 0 is created if
        // needed and then selected.
        if(!isGameStarted && currentProfile == null)
        {
            if(profiles.get(0) == null)
            {
                profiles.create(0);
            }
            profiles.select(0);
        }

        NotificationManager.init();
        gpgsManager.OnCloudProfileStatusChanged = onCloudProfileStatusChanged;
    }

	void Start()
	{
        Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
        _notificationsSent = false;

        NotificationManager.start();
        NotificationManager.cancelAllNotifications();

        UpdateMoneySpendStatus();

        AdManager.S.OnShowAds += OnShowAds;
    }

    void OnShowAds(bool flag)
    {
        SoundManager.instance.SetAudioPause(flag);
    }

    public void UpdateMoneySpendStatus()
    {
        // Automatic ads are turned off once the profiles record a real-money purchase.
        AdManager.S.EnableAutoShow(!profiles.IsRealMoneySpended());
    }

    void OnDestroy()
    {
        AdManager.S.OnShowAds -= OnShowAds;
        // Notifications are scheduled on shutdown only if a pause has not already scheduled them.
        if (!_notificationsSent)
        {
            scheduleNotifications();
        }
        S = null;
    }

    void OnApplicationFocus(bool focusStatus)
    {
    }

    void OnApplicationPause(bool paused)
    {
        Debug.Log("Pausing="+paused);

        // Pauses during startup or loading leave notifications untouched.
        if (currentStateId == State.Init || currentStateId == State.LoadingGame || currentStateId == State.NOTINIT)
            return;

        if (!paused)
        {
            NotificationManager.cancelAllNotifications();
            _notificationsSent = false;
        }
        else if(!_notificationsSent)
        {
            scheduleNotifications();
        }
    }

    void scheduleNotifications()
    {
        // Shuffles the three reminder variants by swapping a random element with its neighbour
        // three times; for example, r.Next returning 2 swaps nums[2] and nums[0].
        int[] nums = { 1, 2, 3 };
        System.Random r = new System.Random();
        for (int n = 0; n < nums.Length; ++n)
        {
            int num = r.Next(nums.Length);
            int k = nums[num % nums.Length];
            nums[num % nums.Length] = nums[(num + 1) % nums.Length];
            nums[(num + 1) % nums.Length] = k;
        }

        for (int i = 1; i <= nums.Length; i++)
        {
            // Reminders land 3, 5 and 7 days from now with ids 3, 4 and 5, each repeating weekly.
            DateTime date = DateTime.Now.AddDays(1 + i * 2);

            string body;
            int num;
            // i % 3 reads nums[1], nums[2], then nums[0]; variant 1 uses the key without a numeric
            // suffix.
            num = nums[i % nums.Length];
            string name = num == 1 ? "#push_reminder" : string.Format("#push_reminder{0}", num);

            body = LocDB.Get(name);

            NotificationManager.scheduleNotification(
                2 + i,
                LocDB.Get("#push_message_title"),
                body,
                (int)(date - DateTime.Now).TotalSeconds,
                NotificationManager.RepeatUnit.Week
            );
        }
        _notificationsSent = true;
	}

	void FixedUpdate()
    {
        NotificationManager.update();
    }

	void Update()
	{
		// Once this flag is set, the whole update loop, including purchases, stops.
		if(_pauseGameByError)
            return;

		if(_currentState != null)
		{
            _currentState.update(Time.deltaTime);

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // A state returns false from processBack to let Escape quit the application.
                if (!_currentState.processBack())
                {
                    Application.Quit();
                }
            }
        }

        if(purchaseManager != null)
        {
            purchaseManager.Update(Time.deltaTime);
        }
	}

    //---------------------------------------
    public void switchState(State state, params object[] args) 
    {
		// Switching to the active state is ignored, so activate does not rerun and the new args
		// are dropped.
		if (_currentState == _gameStates[(int)state])
			return;

    	if(_currentState != null)
		{
			Debug.Log("[GameManager] Deactivating: " + _currentState.GetType().Name);
	        _currentState.deactivate();
		}

        _currentState = _gameStates[(int)state];
        _currentStateId = state;

		Debug.Log("[GameManager] Activating: " + _currentState.GetType().Name);
		_currentState.activate(args);
    }

	//---------------------------------------
    public void checkTutorial(string windowName)
    {
        if (currentProfile == null)
            return;

		Debug.Log("Check tutorial for window: " + windowName);

        GameData.GlobalTutorialData[] data = GameData.Data.globals.tutorial;
        foreach(GameData.GlobalTutorialData d in data)
        {
            // Window names match case-insensitively, and only the first matching entry counts;
            // each tutorial shows once per profile, marked as shown before its window opens.
            if(String.Compare(d.window, windowName, true) == 0)
            {
                if(!String.IsNullOrEmpty(d.text) && !currentProfile.isTutorialShown(windowName))
                {
                    currentProfile.setTutorialShown(windowName);
                    windowManager.pushWindow(WindowManager.Window.GameTutorial, d.text, d.image);
                }
                break;
            }
        }
    }

    public void OpenAndroidAchivements()
    {
        if (gpgsManager.Authenticated)
        {
            gpgsManager.ShowAchievementsUI();
        }else if (!gpgsManager.Authenticating)
        {
            // The handler removes itself after the first authentication result, whether or not it
            // succeeded.
            gpgsManager.onAuthenticationEnded += OnGPGSConnected;
            gpgsManager.Authenticate(true);
        }
    }

    void OnGPGSConnected(bool success)
    {
        if (gpgsManager.Authenticated)
        {
            gpgsManager.ShowAchievementsUI();
        }

        gpgsManager.onAuthenticationEnded -= OnGPGSConnected;
    }

    /// <summary>
    /// A slot's cloud save, read after sign-in, becomes the slot's profile when the slot is empty
    /// on this install; a local profile is never overwritten.
    /// </summary>
    void onCloudProfileStatusChanged(int index)
    {
        Profile cloud = gpgsManager.getCloudProfile(index).GetCloudProfile();
        if (cloud == null || profiles.exists(index))
            return;

        cloud.afterLoad();
        profiles.setNew(cloud, index);
        Debug.Log("Profile #" + index + ": taken from the cloud");
        // An open main menu is reopened so it shows the new profile.
        if (_currentStateId == State.MainMenu)
        {
            FindObjectOfType<MainMenuWindow>().open(null);
        }
    }

    public void InitStore(Action onSuccess, Action<string> onError)
    {
        // An initialized store just reports success; otherwise a new PurchaseManager replaces any
        // earlier one that never finished init.
        if (purchaseManager != null && purchaseManager.isInit)
        {
            if(onSuccess != null)
            {
                onSuccess();
            }
            return;
        }
        purchaseManager = new PurchaseManager(GameData.Data.globals.shopConnectionTimeout);
        purchaseManager.init(onSuccess, onError);
    }

	public static float SetGUIScale(float width, float height)
	{
		// Scale is the larger screen-to-reference ratio: 1920x1080 against 800x400 gives max(2.4,
		// 2.7) = 2.7 on GUI.matrix. If both ratios are below 1, it returns 1 without touching the
		// matrix.
		float scaleX 	= Screen.width / width;
		float scaleY 	= Screen.height / height;

		if( scaleX < 1.0f && scaleY < 1.0f)
			return 1.0f;

		float scale 	= Mathf.Max(scaleX, scaleY);
		GUI.matrix 		= Matrix4x4.Scale(new Vector3(scale, scale, 1));

		return scale;
	}

	/// <summary>
	///  Send to unity analitycs system. Args joined key-value pair
	///  Key must be string, value could be of enything Type
	/// </summary>
	/// <param name="eventName">Event name</param>
	/// <param name="args">key-value pair</param>
	public static void AnalitycsEvent(string eventName, params object[] args)
	{
		// Masking off the low bit drops an unpaired last argument, so 5 args give 2 pairs; more
		// than 10 pairs are cut to the first 10.
		int len = args.Length & 0xFE;
		int pairs = len / 2;
		if(pairs > 10){
			Debug.LogWarning("Max allowed agumetns pairs - 10");
			len = 20;
			pairs = 10;
		}

		Dictionary<string, object> argsMap = new Dictionary<string, object>(pairs);

		for(int i = 0; i < pairs; ++i){
			int j = i*2;
			string key = args[j] as string;
			// A non-string or empty key becomes autoParam plus the pair index; a duplicate key
			// makes Dictionary.Add throw.
			if(String.IsNullOrEmpty(key)){
				Debug.LogWarning("Parameter at: " + j + " not string!");
				key = "autoParam" + i;
			}
			argsMap.Add(key, args[j + 1]);
		}

		AnalyticsResult res = Analytics.CustomEvent (eventName, argsMap);
		if (res != AnalyticsResult.Ok)
			Debug.LogWarning ("Analytics.CustomEvent result: " + res);
	}
	
	public static bool IsNeedShowRate()
	{
        if(currentProfile != null)
        {
            // The rate prompt is due once the profile has at least rateShowPeriod (9) wins.
            if(currentProfile._winCounter <= 0)
            {
                return false;
            }

            return currentProfile._winCounter >= GameConstants.rateShowPeriod;
		}

        return false;
	}
}
