/*
 * Serializable state for one playable role, written field by field through ISerializable with a
 * "__VER__" entry first. A StarLevel of 0 means the role is locked, and AddExp spends experience
 * against RoleLevelUpData costs.
 */
using System;

[Serializable]
public class RoleInstData : System.Runtime.Serialization.ISerializable
{
    public int Job;
    public int Level;
    public int StarLevel;
    public int Exp;

    //声明构造函数
    public RoleInstData () { }
    public static int VERSION = 1;

    //声明反序列化器
    public RoleInstData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        int ver = info.GetInt32("__VER__");
        Job = info.GetInt32("Job");
        Level = info.GetInt32("Level");
        StarLevel = info.GetInt32("StarLevel");
        Exp = info.GetInt32("Exp");
    }

    public bool IsLock() { return StarLevel == 0; }

    public RoleTemplate GetRoleTemplate() { return RoleData.Instance().GetRoleTemp(Job, StarLevel); }

    public bool IsVIPOnly() { return Job == GlobalValueData.Instance().VIPRoleID; }

    //获取未开启技能图标数量
    public int GetNoticeCount()
    {
        System.Collections.Generic.List<RoleTemplate> temp = RoleData.Instance().GetDataByJob(Job);

        // Returns how far the highest template level for this job exceeds StarLevel. For example,
        // templates at levels 1 to 5 with StarLevel 2 give 3. The result is never negative because
        // the maximum starts at StarLevel.
        int tempMaxLevel = StarLevel;

        for (int i = 0; i < temp.Count; i++)
        {
            if (tempMaxLevel < temp[i].Level)
                tempMaxLevel = temp[i].Level;
        }

        return tempMaxLevel - StarLevel;
    }

    public bool AddExp(int value)
    {
        Exp += value;
        bool isLevelUp = false;

        // Spends Exp one level at a time. For example, Level 1 with Exp 150 and a cost of 100
        // becomes Level 2 with Exp 50, then stops once the next cost is above 50. When there is no
        // cost entry for the current level, Exp is cleared.
        while (Exp >0)
        {
            RoleLevelUp leveUp = RoleLevelUpData.Instance().GetRoleUpTemp(Job, Level, 2);
            if (leveUp == null)
            {
                Exp = 0;
                return isLevelUp;
            }

            if (leveUp.ConsumeValue1 <= Exp)
            {
                Level += 1;
                Exp -= leveUp.ConsumeValue1;
                isLevelUp = true;
            }
            else
            {
                return isLevelUp;
            }                  
        }

        return isLevelUp;
    }

    public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        info.AddValue("__VER__", VERSION);
        info.AddValue("Job", Job);
        info.AddValue("Level",Level);
        info.AddValue("StarLevel", StarLevel);
        info.AddValue("Exp", Exp);
    }


}
