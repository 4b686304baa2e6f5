/*
 * Keeps one persistent GameManager alive across scenes and holds the player's saved state in
 * PlayerPrefs: money, volumes, ad-free flag, per-ship upgrades, unlocked ships and worlds, and
 * distance records. Awake loads this state. OnLevelWasLoaded then builds the chosen ship in scene
 * 1 from its upgrade levels and reloads that world's records. ShipCrashed ends a run: it shows the
 * distance, reports it to the ship-and-world leaderboard, updates records and checks achievements.
 * Game-service calls go through NPBinding.GameServices and only act once the local user is
 * authenticated. Their results reach listeners through the static events.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;
using UnityEngine.Audio;

public class GameManager : MonoBehaviour
{

    /// <summary>
    /// Needs exposed parameters named SFXVolume and MusicVolume, which Start, the volume setters
    /// and OnApplicationPause all write.
    /// </summary>
    public AudioMixer mainAudioMixer;
    
    /// <summary>
    /// Best distance in the current world for any ship, kept under the key "rec" plus the world
    /// number.
    /// </summary>
    public float _record;    // the world record
    /// <summary>
    /// Best distance in the current world for the current ship, kept under "rec" plus the world
    /// number plus the ship index, so world 2 with ship 3 reads "rec23".
    /// </summary>
    public float _currentShipRecord; // recod for a specific ship
    /// <summary>
    /// Applied as MaxResults whenever CreateLeaderboardWithGlobalID runs, so it caps how many top
    /// scores a load returns.
    /// </summary>
    [SerializeField]int m_maxScoreResults = 10;
    public bool _debug;

    // just for debugging purpose, turn off making ship for the NowScene
    public bool _doNotCreateShip;
    /// <summary>
    /// Set only on a duplicate instance so that its OnLevelWasLoaded returns at once.
    /// </summary>
    bool _destroy;

    public enum GameState
    {
        menu,
        paused,
        running,
        crashedGoingDown,
        crashed,
        waitingForRestart
    }   

    /// <summary>
    /// Upgrade levels for one ship, one entry per ship in _shipInfoList at position shipIndex - 1.
    /// </summary>
    class ShipInfo
    {
        public int _speed;
        public int _size;
        public int _view;
    }

    ////////////////////////////////////////////////////////////
    /// TOUCH AT YOUR OWN RISK BELOW THIS LINE !
    ////////////////////////////////////////////////////////////

    List<ShipInfo> _shipInfoList = new List<ShipInfo>();

    /// <summary>
    /// Singleton reference set by the first Awake; later copies destroy themselves.
    /// </summary>
    public static GameManager _instance = null;  // keeps track of global game variables 
    VoxelBusters.NativePlugins.Leaderboard m_curLeaderboard;

    public int _world;   // keeps track of the world number
    public int _numberOfWorlds;
    
    public GameState _gameState;
    /// <summary>
    /// One-based: ship 1 uses _ships[0] and _shipInfoList[0].
    /// </summary>
    public int _shipIndex;
    public int _numberOfShips;
    /// <summary>
    /// Prefabs ordered by ship index minus one.
    /// </summary>
    public Transform[] _ships;

    public static event System.Action OnMoneyChanged;
    private int m_money = 0;
    /// <summary>
    /// The setter raises OnMoneyChanged only when the value really changes. It does not save;
    /// ChangeMoney does.
    /// </summary>
    public int _money {
        get { return m_money; }
        set {
            if (value!=m_money) {
                m_money = value;
                if (OnMoneyChanged != null)
                    OnMoneyChanged();
            }
        }        
     }    
    /// <summary>
    /// Created in Awake and told to load scores for _world on every scene load.
    /// </summary>
    HighScoreManager _highScoreManager;    
    
    /// <summary>
    /// In-memory achievement flags; ShipCrashed uses only entries 0 and 1, and they reset each
    /// session.
    /// </summary>
    bool[] _achieventCompletedList = new bool[6];

    /// <summary>
    /// Distinct ship indexes crashed with this session; reaching three grants ShipMaster.
    /// </summary>
    List<int>_usedShipsList = new List<int>();
    /// <summary>
    /// Distinct worlds crashed in this session; reaching four grants WorldMaster.
    /// </summary>
    List<int>_usedWorldsList = new List<int>();

    /// <summary>
    /// Raised after every authentication or sign-out reply, whether it succeeded or not.
    /// </summary>
    public static event System.Action OnGameServiceChanged;



    /// <summary>
    /// Raised by OnLoadScoresFinished after m_CurrentTopList has been rebuilt.
    /// </summary>
    public static event System.Action OnScoresUpdated;

    public float _sfxVolume;
    public float _musicVolume;

    /// <summary>
    /// Sized _numberOfShips + 1 so it can be indexed by ship number; slot 0 stays unused. Entries
    /// are 1 when open and 0 when locked.
    /// </summary>
    public int[] _shipsOpenList;
    public int[] _worldsOpenList;

    public float _shipImmortalTime;

    bool m_AdFree = false;
    public static event System.Action OnAdFreeUpdated;

    
    /// <summary>
    /// Top scores of the most recent leaderboard load, cleared whenever the active leaderboard
    /// changes.
    /// </summary>
    public List<Score> m_CurrentTopList;
    /// <summary>
    /// The local user's entry from the last load, or null after a leaderboard change.
    /// </summary>
    public Score m_UserScore;

    void Awake()
    {
        // The first instance becomes the singleton. Any later copy, for example from reloading a
        // scene that holds this object, destroys its own GameObject and skips all loading.
        if (_instance == null)
            _instance = this;
        else
        {
            Destroy(gameObject); _destroy = true;
            return;
        }
        // Volumes default to 0 when no value has been saved, and the mixer receives them unchanged
        // in Start.
        _sfxVolume = PlayerPrefs.GetFloat("sfxvol", 0);
        _musicVolume = PlayerPrefs.GetFloat("musicvol", 0);

        // The ad-free flag is stored as 1 for on and anything else for off.
        int ba = PlayerPrefs.GetInt("af", 0);
        if (ba == 1)
            m_AdFree = true;
        else
            m_AdFree = false;
        _highScoreManager = new HighScoreManager();            
        _gameState = GameState.menu;
        // Keeps this object through scene changes so its state and event listeners survive.
        DontDestroyOnLoad(transform.gameObject);        

        _money = PlayerPrefs.GetInt("mn",0);

        // Must run before the ship is built below, because OnLevelWasLoaded indexes _shipInfoList.
        LoadShipUpgrades();
        // Scene 1 does not raise a load callback for this object when play starts there. The
        // method is therefore called directly, using _shipIndex and _world as set in the
        // inspector, because the saved ones are read only in the else branch.
        if (SceneManager.GetActiveScene().buildIndex == 1) // we do this since if we play directly in 'Now' without going die we need to create a ship
        {
            OnLevelWasLoaded(1);
            _gameState = GameState.running;
        }
        else
        {
            // Last chosen ship and world; both default to 1.
            _shipIndex = PlayerPrefs.GetInt("sh" ,1);
            _world =PlayerPrefs.GetInt("wl", 1);
        }

        // These arrays are allocated only here, after the scene-1 setup above, so anything that
        // reads them must run after Awake.
        _shipsOpenList = new int[_numberOfShips+1];
        LoadShipsOpenValues();

        _worldsOpenList = new int[_numberOfWorlds+1];
        LoadWorldsOpenValues();
    }

    /// <summary>
    /// Runs on each scene load. In scene 1 it spawns the current ship and tunes it from its upgrade
    /// levels. In every scene it reloads the high scores and records for _world.
    /// </summary>
    void OnLevelWasLoaded(int level ) // setup the ship and its parameters, we get called on each scene load
    {
        if (_destroy)
            return;
        // With _doNotCreateShip set, no ship is spawned, but scores and records still load.
        if (!_doNotCreateShip)
        {
            if (SceneManager.GetActiveScene().buildIndex == 1)
            {
                // Needs _shipIndex between 1 and the length of _ships and of _shipInfoList, or the
                // index is out of range.
                Transform ship = Instantiate(_ships[_shipIndex - 1]);

                // Named so other code can find the object as "Ship".
                ship.name = "Ship";
                //we change the ship size according the size level
                float sz = 0.75f+(11-_shipInfoList[_shipIndex - 1]._size)/11f;
                // A higher size level makes the ship smaller: level 0 gives a scale of 0.75 +
                // 11/11 = 1.75, level 5 gives 0.75 + 6/11 ≈ 1.30, and level 11 gives 0.75.
                ship.localScale = new Vector3(sz, sz);
                //we change the ship rotation speed according the control level
                ship.GetComponent<ShipBase>()._rotateSpeed = 10+(_shipInfoList[_shipIndex - 1]._speed)*2;
                //we change the ship parameters for different ships
                if (_shipIndex == 3)
                {
                    // Ship 3 also needs a UfoShipController. Speed level 3 gives _ySpeed 8 and
                    // _maxSpeed 2 + 3/2 = 3, because the division is integer.
                    ship.GetComponent<UfoShipController>()._ySpeed = 5+(_shipInfoList[_shipIndex - 1]._speed);
                    ship.GetComponent<UfoShipController>()._maxSpeed = 2+(_shipInfoList[_shipIndex - 1]._speed/2);
                }
                else if (_shipIndex == 4)
                {
                    // Ship 4 overrides the general rule: speed level 3 gives 1 + 6 = 7 here
                    // instead of 10 + 6 = 16.
                    ship.GetComponent<ShipBase>()._rotateSpeed = 1+(_shipInfoList[_shipIndex - 1]._speed) * 2;
                }
                
                //we change the ship position according the view level
                ship.Translate(-_shipInfoList[_shipIndex - 1]._view * 0.4f, 0, 0); // moving the ship to make it more flexible
            }

        }
        // Runs even when no ship is spawned, so score data always matches the selected world.
        _highScoreManager.LoadScores(_world);        

        _record = PlayerPrefs.GetFloat("rec" + _world, 0);
        // The key joins world and ship index as text, so world 1 with ship 2 reads "rec12".
        _currentShipRecord = PlayerPrefs.GetFloat("rec" + _world + _shipIndex, 0);
    }
    void Start()
    {
        // Applies the volumes loaded in Awake to the mixer.
        mainAudioMixer.SetFloat("SFXVolume", _sfxVolume);
        mainAudioMixer.SetFloat("MusicVolume", _musicVolume);
        
        // A stored 1 means the user signed out or the last sign-in failed, so no automatic sign-in
        // is tried; any other value triggers one.
        int isFailed = PlayerPrefs.GetInt(GameConsts.Data.GameServicesLoggedOut, 0);
        if (isFailed != 1)
        {
            AuthenticateUser();
        }
    }

    /// <summary>
    /// Appends one ShipInfo per ship in order 1.._numberOfShips. A missing key gives level 0.
    /// Loading again without DeleteShipInfoList keeps the old entries at the front, where shipIndex
    /// - 1 lookups still find them.
    /// </summary>
    public void LoadShipUpgrades()
    {
        for (int i = 1; i <= _numberOfShips; i++)
        {
            ShipInfo si = new ShipInfo();
            // Keys are "s" plus the ship number plus "si", "sp" or "vi" for size, speed and view.
            string keyName = "s" + i.ToString() + "si";
            si._size = PlayerPrefs.GetInt(keyName, 0);
            keyName = "s" + i.ToString() + "sp";
            si._speed = PlayerPrefs.GetInt(keyName, 0);
            keyName = "s" + i.ToString() + "vi";
            si._view = PlayerPrefs.GetInt(keyName, 0);
            _shipInfoList.Add(si);            

        }
    }
    /// <summary>
    /// Relocks all worlds in memory and in PlayerPrefs; needs _worldsOpenList from Awake.
    /// </summary>
    public void DeleteWorldLocks()
    {
        for (int i = 1; i <= _numberOfWorlds; i++)
        {
            string keyName = "wopen" + i.ToString();
            // Starts at 1, matching the one-based layout of the open list.
            _worldsOpenList[i] = 0;
            PlayerPrefs.DeleteKey(keyName);
        }
    }

    /// <summary>
    /// Removes the saved upgrade levels and relocks every ship. The levels already in _shipInfoList
    /// stay as they are until the list is cleared and reloaded.
    /// </summary>
    public void DeleteSavedShipUpgrades()
    {
        for (int i = 1; i <= _numberOfShips; i++)
        {
            string keyName = "s" + i.ToString() + "si";
            PlayerPrefs.DeleteKey(keyName);
            keyName = "s" + i.ToString() + "sp";
            PlayerPrefs.DeleteKey(keyName);
            keyName = "s" + i.ToString() + "vi";
            PlayerPrefs.DeleteKey(keyName);

            // Clears the unlock flag as well, both in memory and on disk.
            keyName = "sopen" + i.ToString();
            _shipsOpenList[i] = 0;
            PlayerPrefs.DeleteKey(keyName);
        }
    }

    /// <summary>
    /// Writes all three levels of the current ship, so each setter below saves the whole entry at
    /// once.
    /// </summary>
    void SaveCurrentShipUpgrades()
    {
        string keyName = "s" + _shipIndex.ToString() + "si";
        PlayerPrefs.SetInt(keyName, _shipInfoList[_shipIndex-1]._size);
        keyName = "s" + _shipIndex.ToString() + "sp";
        PlayerPrefs.SetInt(keyName, _shipInfoList[_shipIndex - 1]._speed);
        keyName = "s" + _shipIndex.ToString() + "vi";
        PlayerPrefs.SetInt(keyName, _shipInfoList[_shipIndex - 1]._view);
    }

    /// <summary>
    /// Each setter changes the in-memory level and saves it at once. The new value takes effect on
    /// the ship the next time scene 1 loads.
    /// </summary>
    public void SetCurrentShipSize(int size)
    {
        _shipInfoList[_shipIndex-1]._size =  size;
        SaveCurrentShipUpgrades();
    }
    public void SetCurrentShipSpeed(int speed)
    {
        _shipInfoList[_shipIndex - 1]._speed =  speed;
        SaveCurrentShipUpgrades();
    }
    public void SetCurrentShipView(int view)
    {
        _shipInfoList[_shipIndex - 1]._view =  view;
        SaveCurrentShipUpgrades();
    }
    /// <summary>
    /// The getters read the in-memory levels; they need _shipIndex or index to be 1 or more.
    /// </summary>
    public int GetCurrentShipSize()
    {
        return _shipInfoList[_shipIndex - 1]._size;
    }
    public int GetCurrentShipSpeed()
    {
        return _shipInfoList[_shipIndex - 1]._speed;
    }
    public int GetCurrentShipView()
    {
        return _shipInfoList[_shipIndex - 1]._view;
    }
    
    /// <summary>
    /// Like the current-ship getters, but for any one-based ship number.
    /// </summary>
    public int GetShipSize(int index)
    {
        return _shipInfoList[index - 1]._size;
    }
    public int GetShipSpeed(int index)
    {
        return _shipInfoList[index - 1]._speed;
    }
    public int GetShipView(int index)
    {
        return _shipInfoList[index - 1]._view;
    }
  
    /// <summary>
    /// Sums the three upgrade levels of a ship: speed 2, size 3 and view 1 give 6.
    /// </summary>
    public int GetLevel(int shipIndex)
    {
        int level = 0;
        level += _shipInfoList[shipIndex - 1]._speed;
        level += _shipInfoList[shipIndex - 1]._size;
        level += _shipInfoList[shipIndex - 1]._view;

        return level;

    }

    /// <summary>
    /// Saves 1 or 0 under "af" and raises OnAdFreeUpdated in both cases.
    /// </summary>
    public void SetAdFree(bool state) {
        m_AdFree=state;
        // Turning ad-free on also hides any banner that is showing; turning it off does not show
        // one.
        if (m_AdFree) {            
            PlayerPrefs.SetInt("af", 1);
            IxdanoSDK.AdManager.Instance.HideBanner();
        }
        else
            PlayerPrefs.SetInt("af", 0);

        if (OnAdFreeUpdated != null)
        {
            OnAdFreeUpdated();
        }
        
    }

    /// <summary>
    /// Negative offsets spend money. The property raises OnMoneyChanged before the new total is
    /// saved.
    /// </summary>
    public void ChangeMoney(int inputOffset )
    {
        _money += inputOffset;        
        PlayerPrefs.SetInt("mn", _money);
    }

    /// <summary>
    /// Needs an ObjectSpawner at the scene root and a "NewRecordText" Text next to distanceText.
    /// Distances are rounded up, so 123.2 shows as "124 m" and is reported as 124.
    /// </summary>
    public void ShipCrashed(Text distanceText )
    {       
        ObjectSpawner _os = transform.Find("/ObjectSpawner").GetComponent<ObjectSpawner>();
        float dist = _os.GetDistance();

        distanceText.text = Mathf.Ceil(dist)+" m";

        // If the loaded leaderboard belongs to another ship or world, its cached scores are
        // dropped. With no leaderboard at all, the cache is dropped too.
        if (m_curLeaderboard!=null)
        {
            if (m_curLeaderboard.GlobalIdentifier!=GetShipWorldLeaderboardGID() && m_CurrentTopList!=null) { 
                m_CurrentTopList.Clear();
                m_UserScore = null;
            }
        }
        else {
            if (m_CurrentTopList != null)
                m_CurrentTopList.Clear();
            m_UserScore = null;
        }

        // Ship and world pairs without a leaderboard give an empty ID, so nothing is reported for
        // them.
        string _leaderboardGID=GetShipWorldLeaderboardGID();
        if ( _leaderboardGID!=string.Empty)
            ReportScore (_leaderboardGID, (int)Mathf.Ceil(dist));                        

        // The raw distance is compared but the rounded-up value is stored: with a record of 123, a
        // run of 123.2 saves 124.
        if (dist >  _record )
        {                
            _record = Mathf.Ceil(dist);
            PlayerPrefs.SetFloat("rec" + GameManager._instance._world, _record);               
            
            // send the new record mesasage
            Text newRecord = distanceText.transform.parent.FindChild("NewRecordText").GetComponent<Text>();
            // This text stays when the ship record is also beaten below, because the ship text is
            // used only when the ship record is still under the world record.
            newRecord.text = "New Record!";
            newRecord.gameObject.SetActive(true);
        }

        // Checked separately, so one run can set both records.
        if (dist >  _currentShipRecord )
        {
            _currentShipRecord = Mathf.Ceil(dist);
            PlayerPrefs.SetFloat("rec" + GameManager._instance._world + GameManager._instance._shipIndex, _currentShipRecord);                                             
            Text newRecord = distanceText.transform.parent.FindChild("NewRecordText").GetComponent<Text>();
            // When the ship record now equals the world record, the "New Record!" text set above
            // is kept.
            if (_currentShipRecord < _record)
                newRecord.text = "New ship Record!";
            newRecord.gameObject.SetActive(true);
        }

        //check if the user get AchievementMaster, complete when the user fly perfectly 3 different ships
        if (!_achieventCompletedList[0])
        {
            // Records the current ship once in this session's list of ships used.
            bool isConatined = false;
            foreach (int si in _usedShipsList)
            {
                if (si == _shipIndex)
                {
                    isConatined = true;
                    break;
                }
            }
            if (!isConatined)
                _usedShipsList.Add(_shipIndex);
            
            // Grants the achievement at exactly three distinct ships and sets the flag, so this
            // block is skipped for the rest of the session.
            if (_usedShipsList.Count == 3)
            {
                _achieventCompletedList[0] = true;                
                CompleteAchievement(GameConsts.Achievements.ShipMaster);               
            } 
        }


        //check if the user get World Master, complete when the user fly perfectly on 4 world
        if (!_achieventCompletedList[1])
        {
            // Same check for worlds, granting at four distinct worlds.
            bool isConatined = false;
            foreach (int wi in _usedWorldsList)
            {
                if (wi == _world)
                {
                    isConatined = true;
                    break;
                }
            }
            if (!isConatined)
                _usedWorldsList.Add(_world);



            // If the report is not accepted, for example when signed out, the flag stays set and
            // WorldMaster is not sent again this session.
            if (_usedWorldsList.Count == 4)
            {
                _achieventCompletedList[1] = true;            
                CompleteAchievement(GameConsts.Achievements.WorldMaster);
            }
        }

         // Passing the spawner's _nextLevelKerroin distance grants the achievement for the current
         // world, 1 to 4; other worlds get nothing.
         if (dist > _os._nextLevelKerroin)
         {
             switch (_instance._world)
             {
                 case 1:
                     {
                        CompleteAchievement(GameConsts.Achievements.World1Master);
                         break;
                     }
                 case 2:
                     {
                        CompleteAchievement(GameConsts.Achievements.World2Master);
                         break;
                     }
                 case 3:
                     {
                        CompleteAchievement(GameConsts.Achievements.World3Master);
                         break;
                     }
                 case 4:
                     {
                        CompleteAchievement(GameConsts.Achievements.World4Master);
                         break;
                     }
             }             
         }
        // Runs last, after records and achievements for this run are handled.
        _highScoreManager.ClearCurrentScoreFlag();
    }

    /// <summary>
    /// Empties the upgrade list; call LoadShipUpgrades afterwards before any getter or ship spawn
    /// indexes it.
    /// </summary>
    public void DeleteShipInfoList()
    {
        _shipInfoList.Clear();
    }

    /// <summary>
    /// Re-reads the saved value, so it also refreshes the cached field after a ship or world
    /// change.
    /// </summary>
    public float GetCurrentShipRecord()
    {
        _currentShipRecord = PlayerPrefs.GetFloat("rec" + _world + _shipIndex, 0);
        return _currentShipRecord;
    }
    /// <summary>
    /// Re-reads the world record from PlayerPrefs in the same way.
    /// </summary>
    public float GetCurrentWorldsRecord()
    {
        _record = PlayerPrefs.GetFloat("rec" + _world, 0);
        return _record;
    }
    
    public bool IsAdFree()
    {
        return m_AdFree;
    }

    ////////////////////////////////////////////////////////////
    /// Audio management
    ////////////////////////////////////////////////////////////

    public void SetSFXVolume(float volume)
    {
        // Applies the value to the mixer at once and saves it, so the resume handler in
        // OnApplicationPause restores it.
        mainAudioMixer.SetFloat("SFXVolume", volume);
        this._sfxVolume = volume;
        PlayerPrefs.SetFloat("sfxvol", this._sfxVolume);
    }

    public void SetMusicVolume(float volume)
    {       
        // Same pattern for the music channel.
        mainAudioMixer.SetFloat("MusicVolume", volume);
        this._musicVolume = volume;
        PlayerPrefs.SetFloat("musicvol", this._musicVolume);
    }

    //////////////////////////////////////////////////////////////////
    /// LEADERBOARDS
    //////////////////////////////////////////////////////////////////

    //These methods are related with Game Services management.
    public bool IsAuthenticated()
    {
        // Every game-service method below checks this first and does nothing when it is false.
        return NPBinding.GameServices.LocalUser.IsAuthenticated;
    }

    /// <summary>
    /// Fills slots 1.._numberOfShips from "sopen" keys; a missing key counts as locked.
    /// </summary>
    public void LoadShipsOpenValues()
    {
        for (int i = 1; i <= _numberOfShips; i++)
        {
            _shipsOpenList[i] = PlayerPrefs.GetInt("sopen" + i.ToString(), 0);
        }
    }
    /// <summary>
    /// Unlocks one ship by its one-based index, in memory and on disk.
    /// </summary>
    public void SetShipOpen(int index)
    {
        _shipsOpenList[index] = 1;
        PlayerPrefs.SetInt("sopen" + index.ToString(), 1);
    }

    /// <summary>
    /// Fills slots 1.._numberOfWorlds from "wopen" keys; a missing key counts as locked.
    /// </summary>
    public void LoadWorldsOpenValues()
    {
        for (int i = 1; i <= _numberOfWorlds; i++)
        {
            _worldsOpenList[i] = PlayerPrefs.GetInt("wopen" + i.ToString(), 0);
        }
    }

    /// <summary>
    /// Unlocks one world by its one-based index, in memory and on disk.
    /// </summary>
    public void SetWorldOpen(int index)
    {
        _worldsOpenList[index] = 1;
        PlayerPrefs.SetInt("wopen" + index.ToString(), 1);
    }
    
    //AUTHENTICATION
    public void AuthenticateUser()
    {
        Debug.Log("AuthenticateUser start");
        
        //If not authenticated, make authentication request.
        if (!NPBinding.GameServices.LocalUser.IsAuthenticated)
        {
            // The callback records the outcome in the logged-out flag that Start reads, so a
            // failed sign-in also stops the automatic attempt on the next launch.
            NPBinding.GameServices.LocalUser.Authenticate((bool _success, string _error) =>
            {
                Debug.Log("AuthenticateUser Local user authentication finished.");
                Debug.Log(string.Format("Error= {0}.", _error));

                // On success it loads the current leaderboard's top scores and the achievement
                // descriptions.
                if (_success)
                {
                    PlayerPrefs.SetInt(GameConsts.Data.GameServicesLoggedOut, 0);

                    Debug.Log(string.Format("Local user details= {0}.", NPBinding.GameServices.LocalUser));
                    SetCurrentLeaderboard();
                    LoadAchievementDescriptions();
                }
                else {
                    PlayerPrefs.SetInt(GameConsts.Data.GameServicesLoggedOut, 1);
                }

                //Refresh
                if (OnGameServiceChanged != null)
                {
                    OnGameServiceChanged();
                }
            });
        }
    }

    
    //  We can also make a sign out request.
    public void SignOut()
    {
        // The logged-out flag is set before the request, so it stays 1 even if the sign-out fails,
        // and Start skips sign-in on the next launch.
        if (NPBinding.GameServices.LocalUser.IsAuthenticated)
        {
            PlayerPrefs.SetInt(GameConsts.Data.GameServicesLoggedOut, 1);
            NPBinding.GameServices.LocalUser.SignOut((bool _success, string _error) =>
            {
                if (_success)
                    Debug.Log("Local user is signed out successfully!");
                else
                {
                    Debug.Log("Request to signout local user failed.");
                    Debug.Log(string.Format("Error= {0}.", _error));
                }

                //Refresh
                if (OnGameServiceChanged != null)
                {
                    OnGameServiceChanged();
                }
            });
        }
    }

    //  We can also display the built-in Leaderboard UI.
    public void ShowWorldLeaderboard()
    {

        // Opens the native leaderboard for the current ship and world, which may be an empty ID
        // for unsupported pairs.
        if (NPBinding.GameServices.LocalUser.IsAuthenticated)
        {
            string leaderboardGID= GetShipWorldLeaderboardGID();
            NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(leaderboardGID, eLeaderboardTimeScope.ALL_TIME, (string _error) =>
            {                
            });
        }
    }
    public void ShowMainLeaderboard()
    {

        if (NPBinding.GameServices.LocalUser.IsAuthenticated)
        {            
            // Passes an empty ID to the native leaderboard UI.
            NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(string.Empty, eLeaderboardTimeScope.ALL_TIME, (string _error) =>
            {                
            });
        }
    }

    //  We'll make a score submission request now for the 'Current World Leaderboard'.

    public void ReportScore(string _leaderboardGID,int score)
    {        
        // Scores are sent only for the twelve leaderboards of ships 1-3 and worlds 1-4, which
        // match what GetShipWorldLeaderboardGID can return.
        if (NPBinding.GameServices.LocalUser.IsAuthenticated)
        {

            if (_leaderboardGID == GameConsts.LeaderBoards.Ship1World1 ||                
                _leaderboardGID == GameConsts.LeaderBoards.Ship1World2 ||                
                _leaderboardGID == GameConsts.LeaderBoards.Ship1World3 ||                                
                _leaderboardGID == GameConsts.LeaderBoards.Ship1World4 ||
                
                _leaderboardGID == GameConsts.LeaderBoards.Ship2World1 ||
                _leaderboardGID == GameConsts.LeaderBoards.Ship2World2 ||
                _leaderboardGID == GameConsts.LeaderBoards.Ship2World3 ||                
                _leaderboardGID == GameConsts.LeaderBoards.Ship2World4 ||
                
                _leaderboardGID == GameConsts.LeaderBoards.Ship3World1 ||                
                _leaderboardGID == GameConsts.LeaderBoards.Ship3World2 ||                                
                _leaderboardGID == GameConsts.LeaderBoards.Ship3World3 ||                                
                _leaderboardGID == GameConsts.LeaderBoards.Ship3World4)
            {
                Debug.Log("LEAD Call ReportScoreWithGlobalID: "+_leaderboardGID);
                NPBinding.GameServices.ReportScoreWithGlobalID(_leaderboardGID, score, (bool _success, string _error) =>
                {
                    // After an accepted score, the top list is reloaded, so OnScoresUpdated fires
                    // with the new standings.
                    if (_success)
                        SetCurrentLeaderboard();
                });
            }
        }

    }

    //
    //This method will create a new leaderboard or update current leaderboard instance if it already exists.
    public void SetCurrentLeaderboard()
    {
        // Creates or switches the leaderboard for the current ship and world, then starts an
        // asynchronous top-score load that ends in OnLoadScoresFinished.
        string _leaderboardGID = GetShipWorldLeaderboardGID();
        if (_leaderboardGID!=string.Empty)
        {
            CreateLeaderboardWithGlobalID(_leaderboardGID);
            LoadTopScores();
        }
    }


    //This method will create a new leaderboard.
    Leaderboard CreateLeaderboardWithGlobalID(string _leaderboardGID)
    {
        // Builds a new leaderboard object only when none exists or its ID differs from the
        // requested one, clearing the cached scores in those cases. Otherwise the existing object
        // is reused.
        Debug.Log("CreateLeaderboardWithGlobalID: " + _leaderboardGID);
        if (m_curLeaderboard==null)
        {
            m_curLeaderboard = NPBinding.GameServices.CreateLeaderboardWithGlobalID(_leaderboardGID);
            if (m_CurrentTopList != null)
                m_CurrentTopList.Clear();
            m_UserScore = null;
        }
        else if (m_curLeaderboard.GlobalIdentifier!=_leaderboardGID ) {
            m_curLeaderboard = NPBinding.GameServices.CreateLeaderboardWithGlobalID(_leaderboardGID);
            if (m_CurrentTopList != null)
                m_CurrentTopList.Clear();
            m_UserScore = null;
        }

        // MaxResults is reapplied even when the object is reused.
        if (m_curLeaderboard != null )  
            m_curLeaderboard.MaxResults = m_maxScoreResults;
        
        return m_curLeaderboard;
    }

    //This will be the GlobalID of leaderboard, GlobalID of leaderboard can be found on leaderboard configuration page.
    public string GetShipWorldLeaderboardGID()
    {
        // Maps ship 1-3 and world 1-4 to a leaderboard ID: ship 2 in world 3 gives Ship2World3.
        // Any other pair, such as ship 4 or world 5, falls through to an empty string.
        if (_shipIndex == 1) 
        {
            if (_world == 1)
                return GameConsts.LeaderBoards.Ship1World1;
            else if (_world == 2)
                return GameConsts.LeaderBoards.Ship1World2;
            else if (_world == 3)
                return GameConsts.LeaderBoards.Ship1World3;
            else if (_world == 4)
                return GameConsts.LeaderBoards.Ship1World4;
        }
        else if (_shipIndex == 2)
        {
            if (_world == 1)
                return GameConsts.LeaderBoards.Ship2World1;
            else if (_world == 2)
                return GameConsts.LeaderBoards.Ship2World2;
            else if (_world == 3)
                return GameConsts.LeaderBoards.Ship2World3;
            else if (_world == 4)
                return GameConsts.LeaderBoards.Ship2World4;
        }
        else if (_shipIndex == 3)
        {
            if (_world == 1)
                return GameConsts.LeaderBoards.Ship3World1;
            else if (_world == 2)
                return GameConsts.LeaderBoards.Ship3World2;
            else if (_world == 3)
                return GameConsts.LeaderBoards.Ship3World3;
            else if (_world == 4)
                return GameConsts.LeaderBoards.Ship3World4;
        }

        return string.Empty;
    }

    //This method will initiate score loading for current leaderboard.
    void LoadTopScores()
    {
        // Without a leaderboard, for example when the ship and world pair has no ID, no load
        // starts and OnScoresUpdated does not fire.
        if (m_curLeaderboard == null)
        {
            Debug.Log("The requested operation could not be completed because leaderboard instance is null. Please create new leaderboard instance.");
            return;
        }

        m_curLeaderboard.LoadTopScores(OnLoadScoresFinished);

    }

    //  Leaderboard Delegates
    void OnLoadScoresFinished(Score[] _scores, Score _localUserScore, string _error)
    {
        // Assumes m_curLeaderboard is still set when the reply arrives.
        Debug.Log("Load leaderboard scores request finished. " + m_curLeaderboard.GlobalIdentifier);

        Debug.Log(string.Format("Error= {0}.", _error.GetPrintableString()));

        // The list is always rebuilt, so a failed load with no scores leaves it empty instead of
        // stale.
        if (m_CurrentTopList==null)
            m_CurrentTopList = new List<Score>();         
        else
            m_CurrentTopList.Clear();
        if (_scores != null )
        {
            // The user score is replaced only when scores arrive; otherwise the previous value is
            // kept.
            m_UserScore = _localUserScore;
            int _scoreCount = _scores.Length;
            Debug.Log(string.Format("Totally {0} score entries were loaded.", _scoreCount));
            Debug.Log(string.Format("Local user score= {0}.", (_localUserScore == null) ? "NULL" : _localUserScore.ToString()));

            // Copies the scores in the order the service returned them.
            for (int _iter = 0; _iter < _scoreCount; _iter++)
            {
                m_CurrentTopList.Add(_scores[_iter]);
                Debug.Log(string.Format("[Index {0}]: {1}.", _iter, _scores[_iter]));
            }
        }        

        //Refresh
        if (OnScoresUpdated != null)
        {
            // Fires in every case, so listeners also refresh after an empty or failed load.
            OnScoresUpdated();
        }

    }

    //ACHIEVEMENTS
    //We will load achievement descriptions.
    public void LoadAchievementDescriptions()
    {
        //Verify whether local user is logged in or not.
        if (NPBinding.GameServices.LocalUser.IsAuthenticated)
        {
            // The reply is ignored.
            NPBinding.GameServices.LoadAchievementDescriptions((VoxelBusters.NativePlugins.AchievementDescription[] _descriptions, string _error) =>
            {
            });
        }
    }

    //  We can also display builtin Achievements UI.
    public void ShowAchievementsUI()
    {
        //Verify whether local user is logged in or not.
        if (NPBinding.GameServices.LocalUser.IsAuthenticated)
        {
            // Opens the native achievements screen; errors are ignored.
            NPBinding.GameServices.ShowAchievementsUI((string _error) =>
            {
            });
        }
    }

    /// <summary>
    /// IDs already accepted by the service, created on first use and never saved.
    /// </summary>
    List<string> reportedAchievements;
    //This method will submit achievement 'progress' value to specified achievement.
    public void CompleteAchievement(string _globalID)
    {
        // An ID is added only after a successful report. A failed or signed-out attempt is
        // therefore not remembered, and a later call can try again.
        if (reportedAchievements == null)
            reportedAchievements = new List<string>();

        for (int i = 0; i < reportedAchievements.Count; i++)
        {
            if (reportedAchievements[i] == _globalID)
                return;
        }

        //Verify whether local user is logged in or not.
        if (NPBinding.GameServices.LocalUser.IsAuthenticated)
        {           
            // Always reports 100 percent progress, so one call completes the achievement.
            NPBinding.GameServices.ReportProgressWithGlobalID(_globalID, 100d, (bool _success, string _error) =>
            {
                if (_success)
                {
                    reportedAchievements.Add(_globalID);
                }
            });
        }
    }




    

    /*Volume controlling when paused and resumed - 
    set audio mixer volume to -80 dB (silent) when paused
    fetch correct volume info when resumed
    set audio listener volume to 1 when resumed - otherwise it's sometimes below 1 and
    the audio mixer might controll the volume as well (this issue is not clear yet)*/
    void OnApplicationPause(bool paused)
    {
        // On pause both mixer channels go to -80 without touching the saved values.
        if (paused)
        {
            mainAudioMixer.SetFloat("SFXVolume", -80);
            mainAudioMixer.SetFloat("MusicVolume", -80);
        }
        else
        {
            // On resume the volumes are reloaded from PlayerPrefs instead of the fields, so the
            // last saved values are always restored.
            _sfxVolume = PlayerPrefs.GetFloat("sfxvol", 0);
            _musicVolume = PlayerPrefs.GetFloat("musicvol", 0);
            mainAudioMixer.SetFloat("SFXVolume", _sfxVolume);
            mainAudioMixer.SetFloat("MusicVolume", _musicVolume);
            AudioListener.volume = 1;
        }
    }


    /// <summary>
    /// Builds a string of the same length as the data table, or of the three texts together if that
    /// is shorter. Each output character is one text character's code plus the table entry at the
    /// same running position.
    /// </summary>
    public string Key()
    {
        // The three texts are read one after another with a single index into
        // GameConsts.Level.data, so the table must be at least as long as the English and German
        // texts together.
        string strEn = "Space, final frontier step into a cockpit of different flying ships and try to survive as long as possible avoiding obstacles. Collect money and upgrade your ships.";
        string strDe = "Raum, letzte Grenze sollte in Cockpit verschiedener fliegenden Schiffe und versuchen, so lange wie m glich zu vermeiden Hindernisse zu berleben. Sammeln Sie Geld und aktualisieren Sie Ihre Schiffe.";
        string strSp = "El espacio, la ltima frontera paso en una cabina de diferentes naves voladoras y tratar de sobrevivir el mayor tiempo posible evitando los obst culos. Recoger dinero y mejorar sus naves.";

        string retString = string.Empty;
        int dataIndex = 0;
        for (int i = 0; i < strEn.Length; i++)
        {
            // The sum is cast straight to char with no range check.
            int newChar = GameConsts.Level.data[dataIndex] + strEn[i];
            retString += (char)(newChar);
            dataIndex++;
        }

        for (int i = 0; i < strDe.Length; i++)
        {
            int newChar = GameConsts.Level.data[dataIndex] + strDe[i];
            retString += (char)(newChar);
            dataIndex++;
        }

        for (int i = 0; i < strSp.Length; i++)
        {
            int newChar = GameConsts.Level.data[dataIndex] + strSp[i];
            retString += (char)(newChar);
            dataIndex++;
            // Only the last loop stops when the table runs out, so the Spanish text may be cut
            // short.
            if (dataIndex >= GameConsts.Level.data.Length)
                break;
        }
        // The result is built by repeated string concatenation, one character at a time.
        return retString;
    }
}
