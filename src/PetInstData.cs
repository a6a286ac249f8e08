/*
 * Records one owned pet's progress and saves it through ISerializable as named fields plus a
 * version entry. HatchTicks holds a hatch end time compared with DateTime.UtcNow, 0 meaning no
 * hatch is running; level 0 is the egg stage, and finishing a hatch raises the level. AddExp and
 * GetTemplate use the PetData row for the current template id and level.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class PetInstData : ISerializable
{
    public int PetTemplateID;
    public int PetLevel;
    public int Exp;
    public long HatchTicks;
    public bool GetStatus;

    public static int VERSION = 1;

    public PetInstData() { }
    public PetInstData(SerializationInfo info, StreamingContext c)
    {
        var version = info.GetInt32("__VER__");
        PetTemplateID = info.GetInt32("PetTemplateID");
        PetLevel = info.GetInt32("PetLevel");
        Exp = info.GetInt32("Exp");
        HatchTicks = info.GetInt64("HatchTicks");
        GetStatus = info.GetBoolean("GetStatus");
    }
    /// <summary>
    /// Values are stored by name, so their order here need not match the reading constructor.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("__VER__", VERSION);
        info.AddValue("PetTemplateID", PetTemplateID);
        info.AddValue("PetLevel", PetLevel);
        info.AddValue("HatchTicks", HatchTicks);
        info.AddValue("Exp", Exp);
        info.AddValue("GetStatus", GetStatus);
    }

    public bool IsNeedHatch()
    {
        return HatchTicks == 0 && PetLevel == 0 && GetStatus;
    }
    public bool InHatch()
    {
        return PetLevel == 0 && GetCurLastSeconds() > 0;
    }

    /// <summary>
    /// Grants at most one level per call, using the current level's requirement: with RequireCount1
    /// 100, Exp 30 and exp 90, Exp becomes 20 and the level rises; any surplus above the next
    /// requirement stays in Exp.
    /// </summary>
    public bool AddExp(int exp)
    {
        var temp = GetTemplate();
        if (temp == null) return false;
        Exp += exp;
        if (temp.RequireCount1 <= Exp)
        {
            Exp -= temp.RequireCount1;
            ++PetLevel;
            return true;
        }
        return false;
    }

    public string GetCurLastTicksStr()
    {
        var timeSpan = new DateTime(HatchTicks) - DateTime.UtcNow;
        return timeSpan.Hours+":"+ timeSpan.Minutes+":"+timeSpan.Seconds;
    }

    public int GetCurLastSeconds()
    {
        var timeSpan = new DateTime(HatchTicks) - DateTime.UtcNow;
        return (int)timeSpan.TotalSeconds;
    }

    public PetTemplate GetTemplate()
    {
        return PetData.Instance().GetPetTemp(PetTemplateID, PetLevel);
    }

    public bool HatchOverCheck()
    {
        if (HatchTicks > 0 && !InHatch())
        {//已孵出
            ++PetLevel;
            HatchTicks = 0;
            return true;
        }
        return false;
    }

    public void FastHatch()
    {
        if (HatchTicks > 0 && InHatch())
        {//孵
            ++PetLevel;
            HatchTicks = 0;
            return;
        }
    }
}
