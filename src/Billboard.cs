/*
 * Keeps a score leaderboard for every role. Awake collects the npc-tagged objects, then the
 * Player, into rolesList. Start snapshots each role's RoleFunction name, speed, kills and score
 * into personalInfo and takes child transforms whose names contain "rank" as display rows.
 * SortRank orders personalInfo by descending score, writes the leading entries to those rows and
 * stores each shown role's 1-based place in RoleFunction.ranking. UpdatePersonalInfo only
 * refreshes the stored values, so SortRank must run afterwards for the board to change.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Order 1 makes this script run after scripts with the default order 0 in each phase.
/// </summary>
[DefaultExecutionOrder(1)]
public class Billboard : MonoBehaviour
{
    public PersonalInfo[] personalInfo;                                                 //每个人的个人信息
    private List<Transform> rankList = new List<Transform>();                           //存有排行对象的列表
    /// <summary>
    /// The Player is added after all NPCs, so it sits at the last index.
    /// </summary>
    public List<Transform> rolesList = new List<Transform>();                           //所有角色列表(包括主角、npc)

    private void Awake()
    {
        GameObject[] npcs = GameObject.FindGameObjectsWithTag("npc");                   //获取所有NPC

        //将所有角色（包括主角、npc）添加进列表
        for (int i = 0; i < npcs.Length; i++)
        {
            rolesList.Add(npcs[i].transform);
        }
        rolesList.Add(GameObject.FindGameObjectWithTag("Player").transform);
    }

    void Start()
    {
        //将排行对象添加进列表
        foreach (Transform item in transform)
        {
            if (item.name.Contains("rank"))
            {
                rankList.Add(item);
            }
        }

        // personalInfo is sized once from rolesList here, so roles created after Start are not
        // ranked.
        personalInfo = new PersonalInfo[rolesList.Count];
        for (int i = 0; i < personalInfo.Length; i++)
        {
            personalInfo[i] = new PersonalInfo();
            personalInfo[i].Tsf = rolesList[i];
            RoleFunction rf = rolesList[i].GetComponent<RoleFunction>();
            personalInfo[i].Name = rf.nameLabel.text;
            // Speeds are stored multiplied by 10, the same scaling UpdatePersonalInfo applies.
            personalInfo[i].CurSpeed = rf.curSpeed * 10;
            personalInfo[i].KillCount = rf.killCount;
            personalInfo[i].Score = rf.score;
        }

        SortRank();//根据分数排序
    }
    /// <summary>
    /// 以分数为标准排序
    /// </summary>
    public void SortRank()
    {
        //冒泡排序
        for (int i = 0; i < personalInfo.Length; i++)
        {
            // Each pass bubbles the lowest remaining score to the end of the unsorted range,
            // leaving descending score order. Equal scores are not swapped, so their relative
            // order stays.
            for (int j = 0; j < personalInfo.Length - i - 1; j++)
            {
                if (personalInfo[j].Score < personalInfo[j + 1].Score)
                {
                    PersonalInfo temp = personalInfo[j];
                    personalInfo[j] = personalInfo[j + 1];
                    personalInfo[j + 1] = temp;
                }
            }
        }
        //根据排序后的排行，更新排行榜
        UpdateShowRank();
    }
    /// <summary>
    /// 更新排行榜
    /// </summary>
    private void UpdateShowRank()
    {
        // Only as many roles as there are rank rows are shown and given a ranking, and at least
        // that many roles are required. With more roles than rows, the rest keep their previous
        // ranking value.
        for (int i = 0; i < rankList.Count; i++)
        {
            Rank rank = rankList[i].GetComponent<Rank>();
            rank.UpdateShow(personalInfo[i].Name, personalInfo[i].CurSpeed, personalInfo[i].KillCount, personalInfo[i].Tsf, personalInfo[i].Score);
            //通过RoleFunction给角色排名
            personalInfo[i].Tsf.GetComponent<RoleFunction>().ranking = i + 1;
        }
    }
    /// <summary>
    /// 更新个人信息(名字、速度、击杀数、分数)
    /// </summary>
    public void UpdatePersonalInfo(string name, float curSpeed, int killCount, Transform tsf, int score)
    {
        for (int i = 0; i < personalInfo.Length; i++)
        {
            // Roles are matched by Transform reference, so an unknown tsf changes nothing.
            if (personalInfo[i].Tsf == tsf)
            {
                if (personalInfo[i].Name != name)
                {
                    personalInfo[i].Name = name;
                }
                // curSpeed arrives unscaled and is stored times 10, so 1.25 becomes 12.5.
                personalInfo[i].CurSpeed = curSpeed * 10;
                personalInfo[i].KillCount = killCount;
                personalInfo[i].Score = score;
                break;
            }
        }
    }
}
