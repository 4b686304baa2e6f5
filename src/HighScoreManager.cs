/*
 * Keeps a local top-five list of name and distance pairs for one world in memory, backed by
 * PlayerPrefs keys "pd"+world+rank. LoadScores fills the list, inserting a score keeps its length
 * at five, and SaveScores writes it back under the world that GameManager._instance currently
 * holds.
 */
using UnityEngine;
using System.Collections.Generic;

public class HighScoreManager {

    /// <summary>
    /// _index is the 1-based rank given when the entry was made; it is not renumbered when later
    /// entries are inserted above it.
    /// </summary>
    public class PlayerInfo
    {
        public bool _currentScore;
        public int _index;
        public string _name;
        public int _distance;
    }

    List<PlayerInfo> _playersScoreList = new List<PlayerInfo>();
    int _numberOfSavedItems = 5;

    /// <summary>
    /// The constructor runs Start, so a new instance already holds world 1's list.
    /// </summary>
    public HighScoreManager()
    {
        Start();
    }

    void Start()
    {
        LoadScores(1);
    }

    //////////////////////////////////////////////////////////////
    // Load and show saved score on the top list
    //////////////////////////////////////////////////////////////
    public void LoadScores(int world)
    {
        _playersScoreList.Clear();
        
        for (int i = 1; i <= _numberOfSavedItems; i++)
        {
            PlayerInfo pi = new PlayerInfo();
            // Ranks 1-5 of world 2 use keys "pd21" to "pd25". Missing ranks become "-" with
            // distance 0, so the list always has exactly five entries.
            string saveString = "pd"+world.ToString() + i.ToString();
            string nameScore = PlayerPrefs.GetString(saveString, string.Empty);

            if (nameScore == string.Empty)
            {
                pi._index = i;
                pi._name = "-";
                pi._distance = 0;
            }
            else
            {
                // The text is split at the last "||", so "Ann||120" gives name "Ann" and distance
                // 120, and a name that itself contains "||" stays whole.
                string nick = nameScore.Substring(0, nameScore.LastIndexOf("||"));
                nameScore = nameScore.Remove(0, nameScore.LastIndexOf("||") + 2);
                
                pi._index = i;
                pi._name = nick;
                pi._distance = int.Parse(nameScore);

            }
            _playersScoreList.Add(pi);
        }
    }

    public void AddNewScore(float distance, string name)
    {
        // Add new high score into the list
        for (int i = 1; i <= _numberOfSavedItems; i++)
        {
            // The first rank that the new distance strictly beats takes the entry, and the lowest
            // entry is dropped. For example, with 500,300,200,0,0 a distance of 250 becomes rank 3
            // and one 0 falls off. A tie does not beat an entry, and the distance is truncated by
            // the int cast.
            if (distance > _playersScoreList[i - 1]._distance)
            {
                PlayerInfo pi = new PlayerInfo();
                pi._index = i;
                pi._distance = (int)distance;
                pi._name = name;
                pi._currentScore = true;
                _playersScoreList.Insert(i-1, pi);

                _playersScoreList.RemoveAt(_playersScoreList.Count - 1);

                // Save best score
                SaveScores();

                
                break;              
            }
        }
    }

    public PlayerInfo GetPlayerInfo(int id)
    {
        return _playersScoreList[id-1];
    }

    public void ClearCurrentScoreFlag()
    {
        for (int i = 1; i <= _numberOfSavedItems; i++)
        {
            _playersScoreList[i-1]._currentScore = false;
        }
    }

    // Save high score into the memory
    public void SaveScores()
    {
        for (int i=1 ; i<=_numberOfSavedItems ; i++)
        {
            // The key uses GameManager's current world, so this must run while that world matches
            // the one last passed to LoadScores.
            string saveString = "pd" + GameManager._instance._world.ToString() + i.ToString();
            string save = _playersScoreList[i - 1]._name + "||" + _playersScoreList[i - 1]._distance.ToString();
            PlayerPrefs.SetString(saveString, save);
        }
    }
}
