/*
 * Plain data holder for one role's leaderboard entry: its transform, name, kill count, current
 * speed, ranking and score. Each value has a get/set property that stores it as given, with no
 * checks or derived values.
 */
using UnityEngine;

public class PersonalInfo
{
    private Transform tsf;
    private string name;
    private int killCount;
    private float curSpeed;
    /// <summary>
    /// Ranking is only stored here; nothing in this class computes or orders it.
    /// </summary>
    private int ranking;
    private int score;

    public Transform Tsf
    {
        get
        {
            return tsf;
        }

        set
        {
            tsf = value;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }

        set
        {
            name = value;
        }
    }

    public int KillCount
    {
        get
        {
            return killCount;
        }

        set
        {
            killCount = value;
        }
    }

    public float CurSpeed
    {
        get
        {
            return curSpeed;
        }

        set
        {
            curSpeed = value;
        }
    }

    public int Ranking
    {
        get
        {
            return ranking;
        }

        set
        {
            ranking = value;
        }
    }

    public int Score
    {
        get
        {
            return score;
        }

        set
        {
            score = value;
        }
    }
}
