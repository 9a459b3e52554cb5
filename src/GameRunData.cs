/*
 * Holds the progress that persists between runs: the death count, starting gold, talent points,
 * which talents are unlocked, the last run's score and a top-20 score board. Talent flags are kept
 * in a bool array aligned by index with TalentSystem's talents array. Every change to points or
 * activation is announced through the two events so that listeners can refresh. Save writes the
 * serialized fields as one JSON string under the GameRunData key, and Load overwrites this
 * instance from that string and then runs AfterLoadInit.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

/// <summary>
/// 游戏这一次的数据，持久的保存在本地
/// </summary>
public class GameRunData : SingletonPersistMonoBehaviour<GameRunData>
{
    /// <summary>
    /// Version of the save being read; loaders compare it to decide which later fields are present,
    /// such as the ad fields from version 1 and the readable text from version 6.
    /// </summary>
    public static int LoadingDataVer = 0;
    public static int SaveDataVer = 7;

    [System.Serializable]
    public class ScoreRecord : System.IComparable<ScoreRecord>
    {
        // 大于等于0的分数. 高分优先
        public int score;

        // 标题，显示给玩家看的
        public string title;

        // 详情，给排行榜TIPS显示用的
        public string detail;

        public ScoreRecord(int score_, string title_, string detail_)
        {
            score = score_;
            title = title_;
            detail = detail_;
        }

        /// <summary>
        /// 高分优先排序
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(ScoreRecord other)
        {
            if (other == null)
            {
                return 1;
            }
            // Comparing other to this reverses the natural order, so Sort puts higher scores
            // first; for scores 50 and 80, the 80 record sorts first. A null other counts as
            // smaller.
            return other.score.CompareTo(score);
        }
    }
    // 英雄转生的次数
    [SerializeField]
    private int dieTimes;

    // 初始金币数量
    [SerializeField]
    private int rebornGold;

    // 当前剩余备用遗传密码数
    [SerializeField]
    private int talentPoints;

    // 当前是否已经解锁
    [SerializeField]
    private bool[] isTalentActivated;

    // 前几次游戏最高分数, 用来做排行榜
    [SerializeField]
    private List<ScoreRecord> bestScores20 = new List<ScoreRecord>();

    // 只保存前20名
    private const int maxBestScore = 20;

    [SerializeField]
    private string lastRunScoreTitle;

    [SerializeField] 
    private string lastRunScore;

    private Talent[] talents;

    public delegate void OnTalentActivationChangedDelegate(Talent t);

    public event OnTalentActivationChangedDelegate OnTalentActivationChanged;

    public delegate void OnTalentPointsChangedDelegate(int points);

    public event OnTalentPointsChangedDelegate OnTalentPointsChanged;

    public int TalentPoints
    {
        get { return talentPoints; }
    }

    public List<ScoreRecord> BestScores20
    {
        get { return bestScores20; }
    }

    public string LastRunScore
    {
        get { return lastRunScore; }
    }

    public string LastRunScoreTitle
    {
        get { return lastRunScoreTitle; }
    }

    protected override void Awake()
    {
        base.Awake();
        // Index i of isTalentActivated describes talents[i]; every lookup below relies on that
        // alignment through Array.IndexOf.
        talents = TalentSystem.Instance.talents;
        isTalentActivated = new bool[TalentSystem.Instance.talents.Length];
        for (int i = 0; i < talents.Length; i++)
        {
            isTalentActivated[i] = talents[i].initiallyActivated;
            // Fires for each talent, but only listeners subscribed before this Awake receive it.
            FireTalentActivationChangedEvent(talents[i]);
        }
    }

    /// <summary>
    /// 游戏读档完成.继续游戏后执行的初始化工作
    /// </summary>
    public void AfterLoadInit()
    {
        if (OnTalentPointsChanged != null)
        {
            // Re-announces the loaded point total so that listeners show the restored value.
            OnTalentPointsChanged(talentPoints);
        }

        if (bestScores20 == null)
        {
            // Ensures the score board is non-null after loading, before SetLastRunScore sorts and
            // adds to it.
            bestScores20 = new List<ScoreRecord>();
        }
    }

    public void AddTalentPoints(int points)
    {
        talentPoints += points;
        // The hero must exist, because the log line reads its display name.
        GLog.i(string.Format(ScriptLocalization.GainGenePoints, Design.T( World.instance.getHero().displayName), points));
        if (OnTalentPointsChanged != null)
        {
            OnTalentPointsChanged(talentPoints);
        }
    }

    public void ResetAllTalents()
    {
        for (int i = 0; i < isTalentActivated.Length; i++)
        {
            // Clears every flag without returning any points that were spent.
            isTalentActivated[i] = false;
            FireTalentActivationChangedEvent(talents[i]);
        }
    }

    private void FireTalentActivationChangedEvent(Talent talent)
    {
        if (OnTalentActivationChanged != null)
        {
            OnTalentActivationChanged(talent);

            // Neighbours are notified as well, because CanReach for each of them depends on this
            // talent's state.
            foreach (Talent t in talent.neighbours)
            {
                OnTalentActivationChanged(t);
            }
        }
    }

    public bool EnoughPointsToActiveTalent(Talent t)
    {
        return talentPoints >= t.price;
    }

    public bool SpendTalentPoints(int num)
    {
        // Too few points changes nothing and returns false; having exactly enough succeeds and
        // leaves zero.
        if (talentPoints < num)
        {
            return false;
        }

        talentPoints -= num;
        GLog.i(string.Format(ScriptLocalization.SpendGenePoints, Design.T(World.instance.getHero().displayName), num)
               );
        if (OnTalentPointsChanged != null)
        {
            OnTalentPointsChanged(talentPoints);
        }
        return true;
    }

    public bool ActivateTalent(Talent t)
    {
        if (!EnoughPointsToActiveTalent(t))
        {
            return false;
        }

        // The affordability check above ensures this spend succeeds, so its result is not checked.
        SpendTalentPoints(t.price);
        // t must be an entry of the talents array; otherwise IndexOf returns -1 and the write
        // throws.
        int index = System.Array.IndexOf(talents, t);
        isTalentActivated[index] = true;
        FireTalentActivationChangedEvent(t);

        return true;
    }

    public float ModifyAttribute(TalentType type, float attribute)
    {
        for (int i = 0; i < talents.Length; i++)
        {
            // Only the first activated talent of the requested type is applied, and later ones of
            // the same type are ignored; with none activated, the value passes through unchanged.
            if (talents[i].type == type && isTalentActivated[i])
            {
                return talents[i].Apply(attribute);
            }
        }
        return attribute;
    }

    public bool IsTalentActivated(Talent t)
    {
        int index = System.Array.IndexOf(talents, t);
        return isTalentActivated[index];
    }

    public bool CanReach(Talent t)
    {
        int index = System.Array.IndexOf(talents, t);
        // A talent is reachable if it is already active or if any of its neighbours is active.
        if (isTalentActivated[index])
        {
            return true;
        }

        for (int i = 0; i < t.neighbours.Length; i++)
        {
            if (IsTalentActivated(t.neighbours[i]))
            {
                return true;
            }
        }
        return false;
    }

    public void SetRebornGold(int g)
    {
        rebornGold = g;
    }

    public int GetRebornGold()
    {
        // The stored gold is adjusted by an active RebornInitGold talent and then rounded, so an
        // adjusted value of 150.4 gives 150.
        return Mathf.RoundToInt(ModifyAttribute(TalentType.RebornInitGold, rebornGold));
    }

    public string GetHeroCodeName()
    {
        // Pads the next life number to four digits, so with dieTimes at 41 the name ends in 0042.
        return Design.T("Neo") + (dieTimes + 1).ToString("D4");
    }

    public void AddDieTime()
    {
        dieTimes++;
    }

    public void SetLastRunScore(int score, string scoreText)
    {
        string scoreTitle = string.Format(ScriptLocalization.LastRunScoreTitle, GetHeroCodeName());

        lastRunScoreTitle = scoreTitle;
        lastRunScore = scoreText;
        
        // 添加到最高分榜单里
        // 增加的条件是：榜单不足20名或者比榜单最低分高
        int curMinScore = 0;
        // Sorting first puts the lowest score last, so the threshold can be read from the end of
        // the list.
        bestScores20.Sort();
        if (bestScores20.Count == maxBestScore)
        {
            curMinScore = bestScores20[bestScores20.Count - 1].score;
        }
        // While the board has fewer than 20 entries the threshold stays 0, so any non-negative
        // score enters. Once the board is full, a score must at least equal the lowest. On a full
        // board whose lowest score is 120, a score of 150 is added, the list grows to 21 and its
        // last entry is removed; a score of 100 is rejected.
        if (score >= curMinScore)
        {
            bestScores20.Add(new ScoreRecord(score, lastRunScoreTitle, scoreText));
            bestScores20.Sort();
            if (bestScores20.Count > maxBestScore)
            {
                bestScores20.RemoveAt(bestScores20.Count - 1);
            }
        }
    }

    public void Save()
    {
        // JsonUtility writes only the serialized fields, so talents, the events and the static
        // version numbers are not stored.
        string serializedData = JsonUtility.ToJson(this);
        Debug.Log(serializedData);
        ES2.Save(serializedData, "GameRunData");
    }

    public void Load()
    {
        if (ES2.Exists("GameRunData"))
        {
            string jsonString = ES2.Load<string>("GameRunData");
            // Overwrites this instance in place and keeps the non-serialized talents array set up
            // in Awake.
            JsonUtility.FromJsonOverwrite(jsonString, this);

            AfterLoadInit();
        }
    }

    public bool SaveDataExist()
    {
        return ES2.Exists("GameRunData");
    }
}
