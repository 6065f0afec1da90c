/*
 * Scene singleton that builds and runs one level. Awake reads the level number, creates container
 * objects, object pools, the mine grid and the player controller. Start creates the LevelPlayer
 * and starts the level. Every frame it advances the level player, the modifiers and any
 * end-of-level explosion sequence, and LateUpdate turns tracked touches into movement and firing.
 * Enemies join through onEnemySpawn and leave through doOnEnemyKilled. A level ends only after
 * doOnLevelEnded has given a result and the explosions have finished; _checkForEndGame then adds
 * the rewards to GlobalCtx and raises onLevelEnded.
 */
using UnityEngine;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using UI;

using GameData;
using Level;
using Game;
using Core;
using ttCore;


class GameWorld : MonoBehaviour
{
    public static GameWorld S { get; private set; }

    // currently played level wave
    public int currentLevel = 1;
    
    // player's game controller
    public PlayerControl playerControl { get; private set; }

    public GameObject bullets { get; private set; }

    public GameObject enemies { get; private set; }

    public GameObject mines { get; private set; }

    public GameObject sfx { get; private set; }
    
    private WorldParams _worldParams;

    public Bounds worldSize { get { return _worldParams.worldSize; } }

    public Bounds activeSize { get { return _worldParams.activeSize; } }
    
    public Bounds enemyMovingArea { get { return _worldParams.enemyMovingArea; } }

    /// <summary>
    /// Midpoint between the world's left edge and the player's x. Example: a min.x of -20 and a
    /// playerPositionX of -10 give -15.
    /// </summary>
    public float targetBaseX { get { return (_worldParams.worldSize.min.x + _worldParams.playerPositionX)*0.5f; } }

    public float enemyStopX { get { return _worldParams.enemyMovingArea.min.x; } }
    
    public float enemySpawnX { get { return _worldParams.enemySpawnX; } }

    //instance properties
    public MultiObjectPool pool;
    public MultiObjectPool sfxPool;
    public MultiObjectPool surikenPool;
    public MineGrid[] mineGrid;
    public int mineGridEmptyCount;

    private List<Enemy> _enemies = new List<Enemy>(32);

    private ReadOnlyCollection<Enemy> _enemiesRO = null;

    /// <summary>
    /// The wrapper is created on first access and reused, and it shows later additions to and
    /// removals from _enemies.
    /// </summary>
    public ReadOnlyCollection<Enemy> enemyList
    {
        get
        {
            if (_enemiesRO == null)
            {
                _enemiesRO = _enemies.AsReadOnly();
            }
            return _enemiesRO;
        }
    }

    public LevelPlayer levelPlayer { get; private set; }

    // difficulty from Levels
    public Modifiers modifiers { get; private set; }
    
    public System.Action<AbilityData> onAbilityUsed;
    public System.Action<Enemy> onEnemyKilled;
    public System.Action<bool> onLevelEnded;
    public System.Action<Game.Weapon/*prev*/, Game.Weapon/*current*/> onWeaponSwitch;

    public Camera mainCamera { get; private set; }
    public Camera uiCamera { get; private set; }

    public bool testRun { get; private set; }

    /// <summary>
    /// prevWeapon is null when no weapon was active, and listeners still receive that null as the
    /// previous weapon.
    /// </summary>
    public void doOnWeaponSwitch(Weapon prevWeapon, Weapon curWeapon)
    {
        // offline player (on field) end turret's command to the weapon, like turning off autoaims
        if (prevWeapon != null)
        {
            prevWeapon.OnSwitchOff();
        }

        if (onWeaponSwitch != null)
        {
            onWeaponSwitch(prevWeapon, curWeapon);
        }
    }

    /// <summary>
    /// A loss marks the explosions as finished at once, so the end check runs straight away. A win
    /// waits until _doNextExplosion completes its sequence, unless instantWin has already set the
    /// flag.
    /// </summary>
    public void doOnLevelEnded(bool isPlayerWon)
    {
        _isWin = isPlayerWon;
        if (!isPlayerWon)
        {
            _explosionsFinished = true;
        }

        _checkForEndGame();
    }

    /// <summary>
    /// Both doOnLevelEnded and the last step of _doNextExplosion call this, and only the call that
    /// finds both conditions met does the work.
    /// </summary>
    private void _checkForEndGame()
    {
        if (!_isWin.HasValue || !_explosionsFinished)
        {
            return;
        }


        //sum up rewards and stats for this level here		
        // collect player rewards
        LevelRewardData reward = levelPlayer.getReward();
        if (_isWin.Value && reward != null)
        {
            var p = GameManager.currentProfile;
            
            GlobalCtx.S.g_baseHPBonus += reward.addBaseHP;            
            GlobalCtx.S.g_goldBonus += reward.gold;            
            GlobalCtx.S.g_silverBonus += reward.silver;
            GlobalCtx.S.g_silverBonus += p.getExUpgrade().extraSilver;
            // Order matters here: the multiplier covers the level silver plus the profile's extra
            // silver, but not baseSilver, which is added below. Example: 10 + 1 silver at 1.5
            // gives CeilToInt(16.5) = 17.
            GlobalCtx.S.g_silverBonus = Mathf.CeilToInt(GlobalCtx.S.g_silverBonus * modifiers.mulSilverReward);

            // This is the most damage the base may take and still earn the base bonus. Example:
            // maxHP 200 and minBasePercent 75 give Ceil(200 * 0.25) = 50, so the bonus is paid if
            // total damage is 50 or less.
            GlobalCtx.S.g_baseMaxDamage = Mathf.CeilToInt(PlayerBase.S.maxHP*(1f - reward.minBasePercent/100f));
            if (GlobalCtx.S.g_baseTotalDamage <= GlobalCtx.S.g_baseMaxDamage)
            {
                GlobalCtx.S.g_goldBonus += reward.baseGold;            
                GlobalCtx.S.g_silverBonus += reward.baseSilver;            
            }
        }

        if (onLevelEnded != null)
        {
            onLevelEnded(_isWin.Value);
        }
    }

    /// <summary>
    /// Number of explosion waves still to play, or -1 before any sequence. A negative _endGameTimer
    /// means no wave is waiting.
    /// </summary>
    private int _endGameExplCount = -1;
    private float _endGameTimer = -1f;
    private Vector3 _explPosition;
    
    private bool _explosionsFinished;
    /// <summary>
    /// Stays null until doOnLevelEnded reports a result, and _checkForEndGame waits until it has
    /// one.
    /// </summary>
    private bool? _isWin = null;

    /// <summary>
    /// Updates the global counters before removing the enemy, so onEnemyKilled listeners already
    /// see the new counts.
    /// </summary>
    public void doOnEnemyKilled(Enemy e)
    {
        GlobalCtx.S.g_enemyCount--;
        GlobalCtx.S.g_killCount++;

        _enemies.Remove(e);
        if (onEnemyKilled != null)
        {
            onEnemyKilled(e);
        }
    }

    public void doOnAbilityUsed(AbilityData a)
    {
        if (onAbilityUsed != null)
        {
            onAbilityUsed(a);
        }
    }

    /// <summary>
    /// When no GameManager exists the scene runs as a test run. The level set in the inspector is
    /// decreased by one, the GameManager is created from resources, and the level is stored as
    /// nextLevel. Otherwise the level comes from GlobalCtx.
    /// </summary>
    void Awake()
    {
        if(!Application.isPlaying) return;
        
        S = this;		

        testRun = GameManager.S == null;
        if (!testRun)
        {
            currentLevel = GlobalCtx.S.nextLevel;
            Debug.Log("************* level=" + currentLevel);
        }
        else
        {
            currentLevel--;
            Debug.Log("************* testRun!!!: level=" + currentLevel);
            ttExtensions.createInstance("core/GameManager");
            GlobalCtx.S.nextLevel = currentLevel;
        }

        _worldParams = GetComponentInChildren<WorldParams>();

        modifiers = new Modifiers();

        mainCamera = Camera.main;
        
        if (bullets == null)
        {
            bullets = new GameObject("bullets");
            ttExtensions.addChildResetPRS(gameObject, bullets);
        }

        if (enemies == null)
        {
            enemies = new GameObject("enemies");
            ttExtensions.addChildResetPRS(gameObject, enemies);
        }

        if (sfx == null)
        {
            sfx = new GameObject("sfx");
            ttExtensions.addChildResetPRS(gameObject, sfx);
        }

        if (mines == null)
        {
            mines = new GameObject("mines");
            ttExtensions.addChildResetPRS(gameObject, mines);
        }


        GameObject poolObj = new GameObject();
        poolObj.name = "ObjectPool";
        ttExtensions.addChildResetPRS(gameObject, poolObj);
        // All three pools are filled in advance by GlobalPrefabs. The sfx and particle pools add
        // SfxPoolObject or SurikenPoolObject to each object they create, and the main pool adds
        // nothing.
        pool = new MultiObjectPool(poolObj, 0, null);
        GlobalPrefabs.S.cacheObjects(pool);

        GameObject sfxPoolObj = new GameObject();
        sfxPoolObj.name = "SfxObjectPool";
        ttExtensions.addChildResetPRS(gameObject, sfxPoolObj);
        sfxPool = new MultiObjectPool(sfxPoolObj, 0, (x) => { x.AddComponent<SfxPoolObject>(); });
        GlobalPrefabs.S.cacheSfx(sfxPool);

        GameObject surikenPoolObj = new GameObject();
        surikenPoolObj.name = "SurikenObjectPool";
        ttExtensions.addChildResetPRS(gameObject, surikenPoolObj);
        surikenPool = new MultiObjectPool(surikenPoolObj, 0, (x) => { x.AddComponent<SurikenPoolObject>(); });
        GlobalPrefabs.S.cacheSuriken(surikenPool);

        //create mines grid
        var minesData = Data.get<AbilityMinesData>("ability_mines", DataType.Ability);
        // One entry for each grid cell. Every cell starts empty, so the empty count equals the
        // array length.
        mineGrid = new MineGrid[minesData.gridX*minesData.gridZ];
        mineGridEmptyCount = mineGrid.Length;

        GameObject prefab;        
        
        //trails
        prefab = ttExtensions.createInstance("core/TrailsManager2");
        ttExtensions.addChildResetPRS(gameObject, prefab);
        //bars
        prefab = ttExtensions.createInstance("core/BarManager");
        ttExtensions.addChildResetPRS(gameObject, prefab);

        // These profile handlers are attached in both normal and test runs.
        onEnemyKilled += GameManager.S.profiles.onEnemyKilled;
        onAbilityUsed += GameManager.S.profiles.onAbilityUsed;
        onLevelEnded += GameManager.S.profiles.onLevelEnd;

        // create player controller
        GameObject control = ttExtensions.createInstance("player/playerControl");
        ttExtensions.addChildResetPRS(gameObject, control);
        playerControl = control.GetExistingComponent<PlayerControl>();
        playerControl.transform.setX(_worldParams.playerPositionX);
        playerControl.transform.setZ(_worldParams.startingPlayerZ);
        var profile = GameManager.currentProfile;
        // Only the first two used weapons are passed. Turret indices 0 and 1 are the ones
        // setMinigun and setCannon select.
        playerControl.init(
            new PlayerTurretData[]
            {
                Data.get<PlayerTurretData>(profile.usedWeapons[0], DataType.PlayerTurret), 
                Data.get<PlayerTurretData>(profile.usedWeapons[1], DataType.PlayerTurret)
            });
    }

    void OnDestroy()
    {
        S = null;
    }

	// Use this for initialization
	void Start () {
        // Saves the profile, resets the time scale and clamps currentLevel to the range of
        // Data.levels. Example: with 12 levels, 15 becomes 11 and -1 becomes 0.
        if(!Application.isPlaying) return;

        if (GameManager.currentProfile != null)
        {
            GameManager.currentProfile.save();
        }
        
        GameTime.setTimeScale(1f, 0f);
        levelPlayer = new LevelPlayer();
        var levels = Data.levels;
        currentLevel = Mathf.Max(0, Mathf.Min(currentLevel, levels.Length - 1));
        levelPlayer.create(levels[currentLevel]);

        // Turret 0 is active when the level starts.
        setMinigun();

        GlobalCtx.S.startNewLevel();

        // In a test run this method moves GameManager into the Game state itself.
        if (testRun)
        {
            GameManager.S.switchState(GameManager.State.Game);
        }
    }

    /// <summary>
    /// Sends a StartLevel analytics event that uses "null" for building slots beyond the length of
    /// usedBuildings, then starts the level player with the given HUD.
    /// </summary>
    public void play(IGameHUD hud)
    {
        var p = GameManager.currentProfile;
        GameManager.AnalitycsEvent("StartLevel", 
            "level", GameManager.currentProfile.getCurrentLevel(),
            "wpn1", p.usedWeapons[0],
            "wpn2", p.usedWeapons[1],
            "build1", p.usedBuildings.Length > 0 ? p.usedBuildings[0] : "null",
            "build2", p.usedBuildings.Length > 1 ? p.usedBuildings[1] : "null",
            "build3", p.usedBuildings.Length > 2 ? p.usedBuildings[2] : "null"
            );
        
        levelPlayer.play(hud);
    }

    // Update is called once per frame
    void Update () {
        if(!Application.isPlaying) return;

        float dt = GameTime.deltaTime;
        if (levelPlayer != null)
        {
            levelPlayer.update(dt);
        }

        if (modifiers != null)
        {
            modifiers.update(dt);
        }

        // A value of -1 stops the countdown; reaching zero fires the next explosion wave.
        if (_endGameTimer >= 0f)
        {
            _endGameTimer -= dt;
            if (_endGameTimer <= 0f)
            {
                _doNextExplosion();
            }
        }
    }

    void LateUpdate()
    {
        _processInput();
    }

    /// <summary>
    /// Casts the screen point onto the ground plane y = 0. It returns false when the ray misses the
    /// plane, and worldPos is then left at zero.
    /// </summary>
    public bool pointerToX0Z(Vector2 pointer, out Vector3 worldPos)
    {
        Ray r = mainCamera.ScreenPointToRay(pointer);
        worldPos = new Vector3();
        
        var plane = new Plane(Vector3.up, 0f);
        float d;
        if (!plane.Raycast(r, out d))
        {
            return false;
        }
        
        worldPos = r.GetPoint(d);
        return true;
    }
    
    /// <summary>
    /// Touch ids are read here every LateUpdate; this class never adds or removes them.
    /// </summary>
    public List<int> touches = new List<int>(4);
    private List<Vector2> touchPos = new List<Vector2>(4);

    void _processInput()
    {
        touchPos.Clear();
        var touchCount = touches.Count;
        for (int i = 0; i < touchCount; i++)
        {
            var touchId = touches[i];
            var uiTouch = UICamera.GetTouch(touchId);
            touchPos.Add(uiTouch.pos);
        }
        // Positions are sorted from left to right on screen, so on each side the leftmost touch is
        // handled first.
        touchPos.Sort((a, b) => { return a.x.CompareTo(b.x); });
        var hasLeft = false;
        var hasRight = false;
        // With two or more touches, the first ground point left of enemyStopX moves the turret
        // along z, and the first point right of it aims and fires. Any further touches on an
        // already handled side are ignored.
        if (touches.Count > 1)
        {
            for (int i = 0; i < touchCount; i++)
            {
                Vector3 l;
                if (!pointerToX0Z(touchPos[i], out l)) continue;

                if (l.x < S.enemyStopX)
                {
                    // left handed movements
                    if (hasLeft)
                    {
                        continue;
                    }

                    playerControl.transform.setZ(_worldParams.clampPlayerZ(l.z));
                    hasLeft = true;
                }
                else
                {
                    if (hasRight)
                    {
                        continue;
                    }

                    hasRight = true;
                    playerControl.targetTo(l);
                    playerControl.doFire();
                }
            }
        }
        else
        {
            // A single touch both moves the turret along z and fires, with aim reset by
            // targetToZero.
            Vector3 l;
            if (touches.Count > 0 && pointerToX0Z(touchPos[0], out l))
            {
                playerControl.transform.setZ(_worldParams.clampPlayerZ(l.z));
                playerControl.targetToZero();
                playerControl.doFire();
            }
        }
    }

    /// <summary>
    /// Estimates how many bullets can be in flight at once: bullets per shot times the diagonal of
    /// the active area, divided by the distance a bullet covers between shots. fireRate is shots
    /// per minute, so the interval is 60 / fireRate. Example: diagonal 30, speed 20 and fireRate
    /// 120 give an interval of 0.5 and a spacing of 10, so 3 bullets. A speed of zero or less
    /// reserves 1.
    /// </summary>
    public void cacheBullet(string bulletName, float bulletSpeed, int fireRate, int bulletCount = 1)
    {
        int maxCount = 0;
        if (bulletSpeed > 0f)
        {
            maxCount = (int)(((bulletCount > 0 ? bulletCount : 1)*Vector3.Distance(activeSize.min.toX0Z(0f), activeSize.max.toX0Z(0f))
                      /(bulletSpeed*(fireRate > 0 ? (60f/fireRate) : 1f))));
        }

        maxCount = Mathf.Max(maxCount, 1);
        cacheBullet(bulletName, maxCount);
    }

    /// <summary>
    /// The total is capped at GameConstants.maxBullets, counting every BulletBase under the pool
    /// root, inactive ones included. Example: with a limit of 200, 180 present and a request for
    /// 50, only 20 are reserved and a warning is logged.
    /// </summary>
    public void cacheBullet(string bulletName, int count)
    {
        Debug.Log("Cache bullets: " + bulletName + " count: " + count);

        int currentBulletCount = pool.Root.GetComponentsInChildren<BulletBase>(true).Count();

        var maxBullets = GameConstants.maxBullets;

        if (currentBulletCount + count > maxBullets)
        {
            var realCount = Mathf.Max(maxBullets - currentBulletCount, 0);
            if (realCount > 0)
            {
                pool.reserve("bullet/" + bulletName, realCount);
            }
            Debug.LogWarning(string.Format("Limit of bullets in pool has been reached({0})! Reserved {1}/{2} of type {3}", maxBullets, realCount, count, bulletName));
        }
        else
        {
            pool.reserve("bullet/" + bulletName, count);
        }
    }

    public void setMinigun()
    {
        playerControl.setCurrentTurret(0);
    }

    public void setCannon()
    {
        playerControl.setCurrentTurret(1);
    }

    public void toggleWeapon()
    {
        playerControl.setNextTurret();
    }

    public void onEnemySpawn(Enemy e)
    {
        GlobalCtx.S.g_enemyCount++;
        _enemies.Add(e);
    }

    /// <summary>
    /// Sets the explosions-finished flag first, so a win reported by these kills does not wait for
    /// the end-game explosions. It loops over a copy because _enemies may change while enemies are
    /// damaged.
    /// </summary>
    public void instantWin()
    {
        _explosionsFinished = true;
        levelPlayer.instantKillAll();
        var enems = _enemies.ToArray();
        foreach (var e in enems)
        {
            e.damageable.onDamage(-1, DamageType.None);
        }
    }

    public void instantLose()
    {
        PlayerBase.S.kill();
    }
    
    /// <summary>
    /// Particle prefabs come from the particle pool, with looping set from isLoop; other prefabs
    /// come from the sfx pool. Both kinds are parented under sfx and activated.
    /// </summary>
    public GameObject spawnEffect(GameObject prefab, bool isLoop)
    {
        GameObject tmp = null;
        if (prefab.GetComponent<ParticleSystem>() == null)
        {
            tmp = sfxPool.lockObj(prefab);
            ttExtensions.addChildResetPRS(sfx, tmp);
            tmp.SetActive(true);
        }
        else
        {
            tmp = surikenPool.lockObj(prefab);
            ttExtensions.addChildResetPRS(sfx, tmp);
            tmp.SetActive(true);
            var ps = tmp.GetComponent<ParticleSystem>();
            ps.loop = isLoop;
            ps.Play();
        }

        return tmp;
    }

    public void spawnExplosion(GameObject prefab, Vector3 position, float scale)
    {
        spawnExplosion(prefab, position, scale, true);
    }
    
    /// <summary>
    /// Non-particle effects are placed at height 0.7, and particle effects are raised to at least
    /// 0.7. scale multiplies the pooled object's current localScale. The sound is looked up by the
    /// prefab name.
    /// </summary>
    public void spawnExplosion(GameObject prefab, Vector3 position, float scale, bool autoSound)
    {
        if (prefab.GetComponent<ParticleSystem>() == null)
        {
            GameObject tmp = sfxPool.lockObj(prefab);
            ttExtensions.addChildResetPRS(sfx, tmp);
            tmp.transform.position = position;
            tmp.transform.setY(0.7f);
            tmp.transform.localScale *= scale;
            tmp.SetActive(true);
        }
        else
        {
            GameObject tmp = surikenPool.lockObj(prefab);
            ttExtensions.addChildResetPRS(sfx, tmp);
            tmp.transform.position = position;
            if (tmp.transform.position.y < 0.7f)
            {
                tmp.transform.setY(0.7f);
            }
            tmp.transform.localScale *= scale;

            tmp.SetActive(true);
            tmp.GetComponent<ParticleSystem>().Play();
        }

        if (autoSound)
            SoundDB.sound.getSound(prefab.name).Play();
    }

    /// <summary>
    /// Remembers the enemy's position and the wave count, spawns an optional crater, and plays the
    /// first wave immediately.
    /// </summary>
    public void spawnEndGameExplosions(GameObject enemy)
    {
        var fx = GlobalPrefabs.S.endGameExplosionFX;
        _endGameExplCount = fx.playCount;
        _explPosition = enemy.transform.position;
        if (fx.craterPrefab != null)
        {
            fx.craterPrefab.spawnCrater(_explPosition, fx.craterScale);    
        }

        _doNextExplosion();
    }

    /// <summary>
    /// Each call uses up one wave and schedules the next after totalPlayTime / playCount seconds.
    /// The large explosion and the final sound play only on the first wave. Example: playCount 4
    /// and totalPlayTime 2 give waves at 0, 0.5, 1.0 and 1.5 seconds, and at 2.0 the call finds a
    /// count of 0 and runs the end check.
    /// </summary>
    void _doNextExplosion()
    {
        if (_endGameExplCount <= 0)
        {
            _endGameTimer = -1f;
            _explosionsFinished = true;
            _checkForEndGame();
            return;
        }

        --_endGameExplCount;

        var fx = GlobalPrefabs.S.endGameExplosionFX;

        _endGameTimer = fx.totalPlayTime/fx.playCount;
        if (_endGameExplCount == fx.playCount - 1)
        {
            spawnExplosion(fx.fxPrefab, _explPosition, 1f, false);
            SoundDB.sound.finalExplosion.Play();
        }
        
        // Each small prefab spawns at a random point in enemyMovingArea, with a random scale
        // between fxSmallScale.x and fxSmallScale.y.
        for(int i = 0; i < fx.fxSmallPrefabs.Length; i++)
        {
            GameObject fxPrefab = fx.fxSmallPrefabs[i];
            var pos = new Vector3(
                UnityEngine.Random.Range(enemyMovingArea.min.x, enemyMovingArea.max.x),
                0f,
                UnityEngine.Random.Range(enemyMovingArea.min.z, enemyMovingArea.max.z)
                );
            spawnExplosion(fxPrefab, pos, UnityEngine.Random.Range(fx.fxSmallScale.x, fx.fxSmallScale.y), false);
        }
    }
}
