/*
 * Tracks a destroyed-enemies count and the completion state of 30 achievements, SFA_00 to SFA_29,
 * merging what the achievements service reports with flags kept in secure prefs. The count is
 * loaded in Awake, raised by progress the service delivers through EventAchievementInitialized,
 * and saved on pause. ReportAchievements sends awards not yet sent, then reports the three enemy
 * achievements as percentages of their thresholds.
 */
using UnityEngine;

public class AchievementsManager : TSingleton<AchievementsManager>
{
    // Indexes of m_tAchievementsStatus for the enemy achievements SFA_00..SFA_02.
    public enum EAchievement { Level1, Level2, Level3 }

    /// <summary>
    /// Kill thresholds for SFA_00, SFA_01 and SFA_02, used both to turn the count into a percentage
    /// and to turn service progress back into a count.
    /// </summary>
    public int _DestroyEnemies1 = 1000;
    public int _DestroyEnemies2 = 2500;
    public int _DestroyEnemies3 = 10000;

    int m_nNumDestroyedEnemies;
    bool[] m_tAchievementsStatus = new bool[30];

    //--------------
    protected override void Awake()
    {
        base.Awake();

        // Only the instance registered as the singleton loads the count and subscribes, and
        // OnDestroy applies the same check, so each subscription has one matching removal.
        if (this == TSingleton<AchievementsManager>.singleton)
        {
            m_nNumDestroyedEnemies = PlayerPrefsWrapper.GetInt("AchNDE", 0);
            IDGameCenterWrapper.EventAchievementInitialized += EventAchievementInitialized;
        }
    }

    //--------------
    void Start()
    {
        Init();
    }

    //--------------
    protected override void OnDestroy()
    {
        if (this == TSingleton<AchievementsManager>.singleton)
        {
            UnregisterEvents();
            IDGameCenterWrapper.EventAchievementInitialized -= EventAchievementInitialized;
        }

        base.OnDestroy();
    }

    //--------------
    void OnApplicationPause(bool bPause)
    {
        if (bPause)
        {
            PlayerPrefsWrapper.SetInt("AchNDE", m_nNumDestroyedEnemies);
        }
    }

    //--------------
    void Init()
    {
        for (int i = 0; i < m_tAchievementsStatus.Length; ++i)
            m_tAchievementsStatus[i] = TSingleton< IDGameCenterWrapper>.singleton.IsAchievementCompleted("SFA_" + i.ToString("D2")) || (PlayerPrefsWrapper.GetIntSecure("ACH_JU_" + i, 0) == 1);
    }

    //--------------
    public void Reset()
    {
        m_nNumDestroyedEnemies = 0;
        UnregisterEvents();
        Init();
    }

    //--------------
    void UnregisterEvents()
    {
    }

    //--------------
    void AwardAchievement(int nIndex)
    {
        // Records a pending award; ReportAchievements sends it and clears the flag.
        m_tAchievementsStatus[nIndex] = true;
        // The pref keeps the award across restarts, so Init marks it done and ReportAchievements
        // still finds it unsent.
        PlayerPrefsWrapper.SetIntSecure("ACH_JU_" + nIndex, 1);
    }
        
    //--------------
    void ReportAchievements()
    {
        for (int i = 0; i < m_tAchievementsStatus.Length; ++i)
        {
            // Sent only when awarded and still pending; deleting the key afterward stops a resend
            // while the status stays true.
            if (m_tAchievementsStatus[i] && (PlayerPrefsWrapper.GetIntSecure("ACH_JU_" + i, 0) == 1))
            {
                TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement( "SFA_" + i.ToString("D2"));
                PlayerPrefsWrapper.DeleteKeySecure("ACH_JU_" + i);
            }
        }
        
        // Example: 500 kills reports 50% for SFA_00, 20% for SFA_01 and 5% for SFA_02, skipping
        // any whose status is already true.
        if (m_nNumDestroyedEnemies > 0)
        {  
            if (!m_tAchievementsStatus[(int)EAchievement.Level1])
                TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement("SFA_00", 100f * m_nNumDestroyedEnemies / _DestroyEnemies1);

            if (!m_tAchievementsStatus[(int)EAchievement.Level2])
                TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement("SFA_01", 100.0f * m_nNumDestroyedEnemies / _DestroyEnemies2);

            if (!m_tAchievementsStatus[(int)EAchievement.Level3])
                TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement("SFA_02", 100f * m_nNumDestroyedEnemies / _DestroyEnemies3);
        }
    }

    //--------------
    void EventAchievementInitialized(string strAchievementID, float fValue)
    {
        // For the three enemy ids, fValue times that threshold, rounded up, replaces the count
        // only if larger; 0.5 on SFA_01 gives 1250. Other ids are ignored.
        switch (strAchievementID)
        {
            case "SFA_00":
                {
                    m_nNumDestroyedEnemies = Mathf.Max(m_nNumDestroyedEnemies, Mathf.CeilToInt(fValue * _DestroyEnemies1));
                    break;
                }
            case "SFA_01":
                {
                    m_nNumDestroyedEnemies = Mathf.Max(m_nNumDestroyedEnemies, Mathf.CeilToInt(fValue * _DestroyEnemies2)); ;
                    break;
                }
            case "SFA_02":
                {
                    m_nNumDestroyedEnemies = Mathf.Max(m_nNumDestroyedEnemies, Mathf.CeilToInt(fValue * _DestroyEnemies3)); ;
                    break;
                }
        }
    }
}
