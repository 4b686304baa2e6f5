using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Spawns obstacles and coins on timers and tracks distance, level and record messages. With IsMenu
/// set, only the obstacles spawn: there are no UI lookups, no coins and no levels.
/// </summary>
public class ObjectSpawner : MonoBehaviour
{
    private float _timer = 1;
    private float _record = 0;
    private float _currentShipRecord = 0;
    public AudioClip _levelChangeAudio;

    public ObjectPooler coinPool;
    public ObjectPooler objPool;
    public GameObject[] goLevelObjPrefabs;
    public Transform[] _blocksInLevel;
    public Transform _coinPrefab;
    public InfoTextController _infoTextController;
    public float _nextLevelKerroin;
    Transform _ship;
    float _distance = 0;
    float _currentLevel = 1f;
    float _difficulty = 0;
    float _nextLevelDistance;
    int _world = 0;
    private float _nextCoinTimer = 0;
    private float _toNextCoin = 2;
    private int _coinsSpawned = 0;
    private int _increaseValueCounter = 20; // every value? spawn increase coin value
    private int _coinValue = 5;
    Text _levelText, _distanceText;
    Image _distanceProgressImage;
    bool _newRecordDisplayed = false;
    bool _newTotalRecordDisplayed = false;
    public bool IsMenu;

    /// <summary>
    /// These per-world tables are read at _world - 1, so outside the menu _world must be 1 to 4.
    /// The first row sets how slowly difficulty grows; the second sets the base difficulty per
    /// level.
    /// </summary>
    private float[] _spawnausNopeusInWorlds = { 90f, 110f, 90f, 200f };
    private float[] _vaikeutumisenNopeusInWorlds = { 0.05f, 0.02f, 0.1f, 0.1f };
    private float _timer2 = 2f;

    void Start()
    {
        _world = GameManager._instance._world;
        // A world outside 1 to 4 falls back to the first prefab set.
        if (_world >= 1 && _world <= 4)
        {
            objPool.InitializePool(goLevelObjPrefabs[_world - 1]);
        }
        else
        {
            objPool.InitializePool(goLevelObjPrefabs[0]);
        }

        if (!IsMenu)
        {
            // These absolute scene paths must exist in any non-menu scene, or Find returns null
            // and this throws.
            _levelText = transform.Find("/Canvas/ProgressImage/Text").GetComponent<Text>();
            _levelText.text = "Level: " + _currentLevel;

            _distanceText = transform.Find("/Canvas/DistanceText").GetComponent<Text>();
            _distanceProgressImage = _levelText.transform.parent.FindChild("DistanceProgressImage").GetComponent<Image>();
        }

        _ship = transform.Find("/Ship");
        _nextCoinTimer = _toNextCoin;
        // Level n ends at _nextLevelKerroin * n distance. For example, with 100 and distance
        // growing 10 per second, level 1 lasts 10 s and level 2 ends at 200.
        _nextLevelDistance = _nextLevelKerroin * _currentLevel;

        _record = GameManager._instance._record;
        _currentShipRecord = GameManager._instance._currentShipRecord;
        // The record suffix is built once, so records beaten during this run do not change it.
        recordString = " / " + _currentShipRecord.ToString() + ") " + _record.ToString();
    }

    void Update()
    {

        // Gameplay freezes unless running, but the menu backdrop always animates.
        if (!IsMenu && GameManager._instance._gameState != GameManager.GameState.running)
            return;

        // In the menu the world can change while this object lives, so the pool is rebuilt for the
        // new prefab set.
        if (IsMenu && _world != GameManager._instance._world)
        {
            _world = GameManager._instance._world;
            if (_world >= 1 && _world <= 4)
            {
                objPool.InitializePool(goLevelObjPrefabs[_world - 1]);
            }
            else
            {
                objPool.InitializePool(goLevelObjPrefabs[0]);
            }


        }

        _timer -= Time.deltaTime;
        _timer2 -= Time.deltaTime;
        // Distance grows by 10 units per second of game time.
        _distance += Time.deltaTime * 10;
        float distance = Mathf.Ceil(_distance);

        if (!IsMenu)
        {
            _distanceText.text = "(" + ((int)distance).ToString() + recordString;
            // This is the fraction of the current level covered. With 100 and level 2 (next at
            // 200), distance 150 gives (100 - 50) / 100 = 0.5.
            _distanceProgressImage.fillAmount = (_nextLevelKerroin - (_nextLevelDistance - distance)) / _nextLevelKerroin;
            // A ship record of zero means no record yet, so nothing is announced. If the ship
            // record is also the overall record, beating it beats both, so the second message is
            // suppressed.
            if (!_newRecordDisplayed && _currentShipRecord != 0 && _distance > _currentShipRecord)
            {
                _newRecordDisplayed = true;
                if (_currentShipRecord == _record)
                {
                    _newTotalRecordDisplayed = true;
                }

                _infoTextController.Show("New Record!", 2f, true);
                AudioManager.Instance.PlayClip(_levelChangeAudio);
            }

            if (!_newTotalRecordDisplayed && _record != 0 && _distance > _record)
            {
                _newTotalRecordDisplayed = true;
                _infoTextController.Show("New Record!", 2f, true);
                AudioManager.Instance.PlayClip(_levelChangeAudio);
            }

            // In world 1 (90) the difficulty grows by 1 every 90 s.
            _difficulty += (Time.deltaTime / _spawnausNopeusInWorlds[_world - 1]);
        }

        if (!IsMenu && _distance > _nextLevelDistance) // New Level
        {
            _infoTextController.Show("Level: " + _currentLevel + " Completed!", 2f, true);
            _currentLevel += 1;
            // Each level restarts difficulty at a base that rises with the level. For example,
            // world 1 at level 3 gives 0.05 * 3 = 0.15.
            _difficulty = _vaikeutumisenNopeusInWorlds[_world - 1] * _currentLevel;

            _levelText.text = "Level: " + _currentLevel;
            _nextLevelDistance = _nextLevelKerroin * _currentLevel;
            _timer = 1;
            _timer2 = 2;
            // Coin spacing shrinks per level, for example 2 - 0.3 = 1.7 s at level 3. The coin
            // value steps restart at 5.
            _toNextCoin = 2f - 0.1f * _currentLevel;
            _coinValue = 5;
            _increaseValueCounter = 20 - (int)_currentLevel;
            AudioManager.Instance.PlayClip(_levelChangeAudio);
        }

        if (_timer < 0)
        {
            // The obstacle interval shrinks as difficulty rises but never drops below 0.1 s. World
            // 4 starts from 2 s instead of 1 s.
            if (_world == 4)
            {
                if (2 - _difficulty > 0.1f)
                    _timer = 2 - _difficulty;
                else
                    _timer = 0.1f;
            }
            else
            {
                if (1 - _difficulty > 0.1f)
                    _timer = 1 - _difficulty;
                else
                    _timer = 0.1f;
            }


            SpawnObject();
        }

        if (_timer2 < 0)
        {
            // Obstacles aimed at the ship come at most once per second. They start from 2.5 s in
            // world 4 and 2 s elsewhere.
            if (_world == 4)
            {
                if (2.5f - _difficulty > 1)
                    _timer2 = 2.5f - _difficulty;
                else
                    _timer2 = 1;
            }
            else
            {
                if (2 - _difficulty > 1)
                    _timer2 = 2 - _difficulty;
                else
                    _timer2 = 1;
            }



            SpawnObjectInFrontOfShip();
        }

        _nextCoinTimer -= Time.deltaTime;
        if (!IsMenu && _nextCoinTimer < 0)
        {
            _coinsSpawned += 1;
            // Each coin shortens the next gap by 0.05 + 0.01 * level, until the gap is at most 0.8
            // s.
            if (_toNextCoin > 0.8f)
            {
                _toNextCoin -= (0.05f + 0.01f * _currentLevel);
            }
            _nextCoinTimer = _toNextCoin;

            Transform coinPrefab = coinPool.GetPooledObject().transform;
            coinPrefab.gameObject.SetActive(true);
            Vector3 pos = coinPrefab.position;

            // One float argument selects the float overload, so the height is anywhere in the
            // range -5 to 5.
            pos.y = Random.Range(-5, 5f);
            coinPrefab.position = pos;

            float newSpeed = Random.Range(1.5f, 10f) + _difficulty;
            coinPrefab.GetComponent<FlyingObjectBase>()._speed = newSpeed;
            // This counts coins until the value steps 5 to 10 to 25 to 50. A level with a higher
            // number needs fewer coins per step, and 50 is the last step.
            _increaseValueCounter -= 1;

            CoinController cc = coinPrefab.GetComponent<CoinController>();

            cc.Reset();

            if (_increaseValueCounter == 0)
            {
                if (_coinValue == 5)
                    _coinValue = 10;
                else if (_coinValue == 10)
                    _coinValue = 25;
                else if (_coinValue == 25)
                    _coinValue = 50;

                _increaseValueCounter = 20 - (int)_currentLevel;
            }

            int multi = _coinValue;
            // A coin faster than 8 is worth one step more than the current value. 50 stays 50.
            if (newSpeed > 8f)
            {
                if (multi == 5)
                {
                    multi = 10;
                }
                else if (multi == 10)
                {
                    multi = 25;
                }
                else if (multi == 25)
                {
                    multi = 50;
                }
            }

            // Only 10, 25 and 50 swap the sprite, to _sprites[1] to [3], so each value keeps its
            // own look.
            switch (multi)
            {
                case 10:
                    cc.GetComponent<SpriteRenderer>().sprite = cc._sprites[1];
                    break;

                case 25:
                    cc.GetComponent<SpriteRenderer>().sprite = cc._sprites[2];
                    break;

                case 50:
                    cc.GetComponent<SpriteRenderer>().sprite = cc._sprites[3];
                    break;
            }


            cc._value = multi;
        }
    }

    /// <summary>
    /// Places a pooled obstacle at a random height. Speed, size and acceleration depend on the
    /// world and grow with difficulty.
    /// </summary>
    void SpawnObject()
    {
        Transform newObject = objPool.GetPooledObject().transform;

        Vector3 pos;
        if (_world == 1)
        {
            pos = newObject.position;
            pos.y = Random.Range(-5, 5f);
            newObject.position = pos;
            newObject.GetComponent<FlyingObjectBase>()._speed = Random.Range(1.5f, 5f) + _difficulty * 10f;
        }
        else if (_world == 2)
        {
            pos = newObject.position;
            pos.y = Random.Range(-5, 5f);
            newObject.position = pos;
            newObject.GetComponent<BlockHandler>()._speed = Random.Range(1.5f, 5f) + _difficulty * 10f;
            float num = Random.Range(1f + _difficulty * 2f, 1f + _difficulty * 4f);
            newObject.localScale = new Vector3(num, num);
            // ShipBase treats only objects named "rock" as crashes, so this name is what makes the
            // object lethal.
            newObject.name = "rock";
        }
        else if (_world == 3)
        {
            pos = newObject.position;
            pos.y = Random.Range(-5, 5f);
            newObject.position = pos;
            newObject.GetComponent<FlyingObjectBase>()._speed = 1f;
            // Comets start at speed 1 and get their pace from the acceleration instead.
            newObject.GetComponent<CometController>()._acceleration = Random.Range(1f, 2f) + _difficulty * 10f;
            newObject.name = "rock";
        }
        else if (_world == 4)
        {
            pos = newObject.position;
            pos.y = Random.Range(-5, 5f);
            newObject.position = pos;
            newObject.GetComponent<FlyingObjectBase>()._speed = Random.Range(1.5f, 4f) + _difficulty * 2f;
            newObject.name = "rock";
        }

        newObject.gameObject.SetActive(true);
    }

    /// <summary>
    /// Spawns an obstacle at the ship's current height so the player has to steer away. It does
    /// nothing if there is no ship.
    /// </summary>
    void SpawnObjectInFrontOfShip()
    {
        if (_ship == null) return;

        Transform newObject = null;

        switch (_world)
        {
            case 1:
            case 2:
                newObject = objPool.GetPooledObject().transform;
                Vector3 pos = newObject.position;
                pos.y = _ship.position.y;
                newObject.position = pos;

                newObject.GetComponent<FlyingObjectBase>()._speed = Random.Range(1f, 4f) + _difficulty * 10f;
                float num = Random.Range(1f + _difficulty, 1f + _difficulty * 3f);
                // World 1 shares this case but keeps its prefab scale; only world 2 rocks are
                // resized.
                if (_world == 2)
                    newObject.localScale = new Vector3(num, num);

                newObject.name = "rock";
                break;

            case 3:
                newObject = objPool.GetPooledObject().transform;
                pos = newObject.position;
                pos.y = _ship.position.y;
                newObject.position = pos;

                newObject.GetComponent<FlyingObjectBase>()._speed = 1f;
                newObject.GetComponent<CometController>()._acceleration = Random.Range(1f, 2f) + _difficulty * 9f;
                newObject.name = "rock";
                break;

            case 4:
                newObject = objPool.GetPooledObject().transform;
                pos = newObject.position;
                pos.y = _ship.position.y;
                newObject.position = pos;

                newObject.GetComponent<FlyingObjectBase>()._speed = Random.Range(1.5f, 4f) + _difficulty * 2f;
                newObject.name = "rock";
                break;
            default:
                break;
        }

        if (newObject != null)
            newObject.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns the raw distance, not the rounded-up value shown on screen.
    /// </summary>
    public float GetDistance()
    {
        return _distance;
    }

    string recordString;
}
