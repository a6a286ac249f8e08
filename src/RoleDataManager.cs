/*
 * Keeps the player's local save: items, money, VIP and gift state, roles, pets, achievements,
 * CD-key records and audio settings. Each value is stored in PlayerPrefs under its own key as a
 * BinaryFormatter blob that is XOR-masked with s_key and Base64-encoded. LoadData reverses these
 * steps and returns default(T) when the key is missing or any step fails. InitData fills the
 * cached fields and appends entries for new item types, jobs and pets, reading GlobalValueData,
 * RoleData, PetData and AchievementManager, so those must already be available. Update methods
 * change the cache and save at once, while some getters read PlayerPrefs on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary> 本地存档数据管理 </summary>
public class RoleDataManager : MonoBehaviour
{
    /// <summary>
    /// Version of the save data; the ISerializable types each write their own VERSION into
    /// "__VER__".
    /// </summary>
    public const int DATA_VERSION = 1;

    /// <summary>
    /// Each key is a separate PlayerPrefs entry, and ClearAllData deletes this whole set, so any
    /// new key has to be added there as well. The string values are what is stored, so changing one
    /// makes existing saves unreadable under that key.
    /// </summary>
    private const string KEY_ITEM = "ITEM";
    private const string KEY_MONEY = "MONEY";
    private const string KEY_SMONEY = "SMONEY";
    private const string KEY_ROLES = "ROLES";
    private const string KEY_VIPFLAG = "VIPFLAG";
    private const string KEY_VIPGIFT = "VIPGIFT";
    private const string KEY_VIPLASTTIME = "VIPLASTTIME";
    private const string KEY_NOVICEGIFT = "NOVICEGIFT";
    private const string KEY_TUTORIAL = "TUTORIAL";
    /// <summary>
    /// The stored string is spelled differently from the constant's name; it has to stay as is so
    /// that existing saves can still be read.
    /// </summary>
    private const string KEY_ACHIEVEMENTVALUES = "ACHIEVEMENTVALUSE";
    private const string KEY_PETS = "PETS";
    private const string KEY_CURPETID = "CURPETID";
    private const string KEY_ACHIEVEMENTSCORE = "ACHIEVEMENTSCORE";
    private const string KEY_ACHIEVEMENTFLAGS = "ACHIEVEMENTFLAGS";
    private const string KEY_ACHIEVEMENTGIFTFLAG = "ACHIEVEMENTGIFTFLAG";
    private const string KEY_GIFTCDKEY = "GIFTCDKEY";
    private const string KEY_AUDIOBGM = "AUDIOBGM";
    private const string KEY_AUDIOGAME = "AUDIOGAME";
    private const string KEY_TODAYGIFTFLAG = "TODAYGIFTFLAG";
    private const string KEY_TODAYGIFTCOUNT = "TODAYGIFTCOUNT";
    private const string KEY_CDKEYRECORD = "CDKEYRECORD";

    private List<RoleInstData> m_roles;
    private List<PetInstData> m_pets;
    /// <summary>
    /// Index into m_roles, moved by RoleSelect and RandomToLockRole; it is held only in memory and
    /// never saved.
    /// </summary>
    private int m_curRoleIndex;
    private int m_curPetID;
    /// <summary>
    /// One count per item ID, indexed directly by ID; InitItems pads it to ItemTypeCount.
    /// </summary>
    private List<int> m_items;
    private int m_money;
    private int m_smoney;
    private bool m_isVIP;
    private int m_vipGiftCount;
    private int m_tutorialFlag;
    private bool m_hasNoviceGift;

    private static RoleDataManager instance;

    /// <summary>
    /// XOR mask for saved bytes, also reused by WorkTypeSort.
    /// </summary>
    private static byte[] s_key = System.Text.Encoding.ASCII.GetBytes("SAVE_DATA_XOR_KEY_PLACEHOLDER");
    private static int s_keyLength = s_key.Length;

    public RoleDataManager()
    {
    }

    /// <summary>
    /// Returns null until Awake has run.
    /// </summary>
    public static RoleDataManager Instance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    public int GetCurPetID()
    {
        return m_curPetID;
    }

    public void UpdataCurPetID(int petID)
    {
        m_curPetID = petID;
        SaveData<int>(KEY_CURPETID, m_curPetID);
    }

    public int GetMoney()
    {
        return m_money;
    }

    public void UpdateMoney(int value)
    {
        m_money = value;
        SaveData<int>(KEY_MONEY, m_money);
    }

    public int GetSmoney()
    {
        return m_smoney;
    }

    public void UpdateSmoney(int value)
    {
        m_smoney = value;
        SaveData<int>(KEY_SMONEY, m_smoney);
    }

    public bool IsVIP()
    {
        return m_isVIP;
    }

    public void UpdateVIP(bool value)
    {
        m_isVIP = value;
        SaveData<bool>(KEY_VIPFLAG, m_isVIP);
        // Turning VIP on also resets the VIP gift count to the configured value; turning it off
        // leaves the count unchanged.
        if (m_isVIP)
        {
            UpdataVIPGiftCount(GlobalValueData.Instance().VIPGiftCount);
        }
    }

    public int GetVIPGiftCount()
    {
        return m_vipGiftCount;
    }

    public void UpdataVIPGiftCount(int value)
    {
        m_vipGiftCount = value;
        SaveData<int>(KEY_VIPGIFT, m_vipGiftCount);
    }

    public bool HasNoviceGift()
    {
        return m_hasNoviceGift;
    }

    public void UpdateHasNoviceGift(bool value)
    {
        m_hasNoviceGift = value;
        SaveData<bool>(KEY_NOVICEGIFT, m_hasNoviceGift);
    }

    public int GetTutorialFlag()
    {
        return m_tutorialFlag;
    }

    public void UpdateTutorialFlag(int flag)
    {
        m_tutorialFlag = flag;
        SaveData<int>(KEY_TUTORIAL, m_tutorialFlag);
    }

    /// <summary>
    /// Read from PlayerPrefs on every call rather than cached; returns false when the value was
    /// never saved.
    /// </summary>
    public bool GetTodayGiftFlag()
    {
        return LoadData<bool>(KEY_TODAYGIFTFLAG);
    }

    public void UpdateTodayGiftFlag(bool flag)
    {
        SaveData<bool>(KEY_TODAYGIFTFLAG, flag);
    }

    /// <summary>
    /// Not cached; returns 0 when the value was never saved or cannot be read.
    /// </summary>
    public int GetTodayGiftCount()
    {
        return LoadData<int>(KEY_TODAYGIFTCOUNT);
    }

    public void UpdateTodayGiftCount(int count)
    {
        SaveData<int>(KEY_TODAYGIFTCOUNT, count);
    }

    public int GetItemCount(int itemID)
    {
        // Only the upper bound is checked; an ID at or past the list length logs a message and
        // returns 0.
        if (itemID >= m_items.Count)
        {
            DebugManager.Instance().Log("物品id超出范围");
            return 0;
        }
        return m_items[itemID];
    }

    public void UpdateItem(int itemID, int count)
    {
        if (itemID >= m_items.Count)
        {
            DebugManager.Instance().Log("物品id超出范围");
            return;
        }
        m_items[itemID] = count;
        // The whole list is serialized again on every single-item change.
        SaveData<List<int>>(KEY_ITEM, m_items);
    }

    public int GetCurRoleIndex()
    {
        return m_curRoleIndex;
    }

    public bool RoleSelect(bool previous)
    {
        // With zero or one role there is nothing to cycle to, so the index stays unchanged and
        // false is returned.
        if (m_roles.Count <= 1)
            return false;

        // Adding Count before the ±1 keeps the sum non-negative so that % wraps around. With 3
        // roles, index 0 going back gives (0+3-1)%3 = 2, and index 2 going forward gives (2+3+1)%3
        // = 0.
        m_curRoleIndex = (m_curRoleIndex + m_roles.Count + (previous ? -1 : 1)) % m_roles.Count;
        return true;
    }

    /// <summary>
    /// Has no bounds check, so InitData must have filled m_roles first.
    /// </summary>
    public RoleInstData GetCurRoleInst()
    {
        return m_roles[m_curRoleIndex];
    }

    public RoleInstData GetRoleInstBuyIndex(int index)
    {
        if (index < 0 || index >= m_roles.Count)
        {
            DebugManager.Instance().Log("GetRoleInstBuyIndex 超出role范围index" + index);
            return null;
        }
        return m_roles[index];
    }

    public void RandomToLockRole()
    {
        // Collects the indexes of locked roles (StarLevel 0) and picks one uniformly; Random.Range
        // with int bounds excludes the upper value. When no role is locked the index is left
        // unchanged.
        List<int> lockedIndexes = new List<int>();
        for (int i = 0; i < m_roles.Count; i++)
        {
            if (m_roles[i].IsLock())
                lockedIndexes.Add(i);
        }
        if (lockedIndexes.Count > 0)
        {
            m_curRoleIndex = lockedIndexes[UnityEngine.Random.Range(0, lockedIndexes.Count)];
        }
    }

    public PetInstData GetPetInst(int index)
    {
        if (index < 0 || index >= m_pets.Count)
        {
            DebugManager.Instance().Log("GetPetInst 超出宠物范围index" + index);
            return null;
        }
        return m_pets[index];
    }

    /// <summary>
    /// Pet and role objects are handed out by reference and edited in place, so callers persist
    /// their changes through these two save methods.
    /// </summary>
    public void SavePetInst()
    {
        if (m_pets != null)
            SaveData<List<PetInstData>>(KEY_PETS, m_pets);
    }

    public void SaveRoleInst()
    {
        if (m_roles != null)
            SaveData<List<RoleInstData>>(KEY_ROLES, m_roles);
    }

    public List<int> GetAchievementValues()
    {
        return LoadData<List<int>>(KEY_ACHIEVEMENTVALUES);
    }

    public void SaveAchievementValues(List<int> values)
    {
        if (values != null)
            SaveData<List<int>>(KEY_ACHIEVEMENTVALUES, values);
    }

    /// <summary>
    /// Same result as LoadData&lt;int&gt;, obtained through the out overload; 0 when the value is
    /// absent.
    /// </summary>
    public int GetAchievementScore()
    {
        int score = 0;
        LoadData<int>(KEY_ACHIEVEMENTSCORE, out score);
        return score;
    }

    public void UpdateAchievementScore(int score)
    {
        SaveData<int>(KEY_ACHIEVEMENTSCORE, score);
    }

    public List<CDkeyRecord> GetCDKeyRecords()
    {
        return LoadData<List<CDkeyRecord>>(KEY_CDKEYRECORD);
    }

    public void SaveCDKeyRecords(List<CDkeyRecord> records)
    {
        SaveData<List<CDkeyRecord>>(KEY_CDKEYRECORD, records);
    }

    public List<int> GetAchievementFlags()
    {
        return LoadData<List<int>>(KEY_ACHIEVEMENTFLAGS);
    }

    public void SaveAchievementFlags(List<int> flags)
    {
        SaveData<List<int>>(KEY_ACHIEVEMENTFLAGS, flags);
    }

    public int GetAchievementGiftFlag()
    {
        return LoadData<int>(KEY_ACHIEVEMENTGIFTFLAG);
    }

    public void SaveAchievementGiftFlag(int flag)
    {
        SaveData<int>(KEY_ACHIEVEMENTGIFTFLAG, flag);
    }

    public int GetCDKeyGiftFlag()
    {
        return LoadData<int>(KEY_GIFTCDKEY);
    }

    public void SaveCDKeyFlag(int flag)
    {
        SaveData<int>(KEY_GIFTCDKEY, flag);
    }

    public bool GetAudioBGM()
    {
        return LoadData<bool>(KEY_AUDIOBGM);
    }

    public bool GetAudioGame()
    {
        return LoadData<bool>(KEY_AUDIOGAME);
    }

    public void SaveAudioGame(bool mute)
    {
        SaveData<bool>(KEY_AUDIOGAME, mute);
    }

    public void SaveAudioBGM(bool mute)
    {
        SaveData<bool>(KEY_AUDIOBGM, mute);
    }

    //初始化物品数据，不足的补0
    private void InitItems()
    {
        int itemCount = GlobalValueData.Instance().ItemTypeCount;
        // Null when the key is missing or unreadable; in that case a full list of zeros is created
        // and saved.
        m_items = LoadData<List<int>>(KEY_ITEM);
        if (m_items == null)
        {
            m_items = new List<int>();
            for (int i = 0; i < itemCount; i++)
                m_items.Add(0);
            SaveData<List<int>>(KEY_ITEM, m_items);
        }
        else if (m_items.Count < itemCount)
        {
            // Existing counts are kept and the tail is padded for newly added item types. For
            // example, 5 saved counts with an ItemTypeCount of 8 add zeros at indexes 5 to 7. A
            // longer saved list is left as it is.
            for (int i = m_items.Count; i < itemCount; i++)
                m_items.Add(0);
            SaveData<List<int>>(KEY_ITEM, m_items);
        }
    }

    //初始化角色数据，补充新增职业
    private void InitRoles()
    {
        List<int> jobs = RoleData.Instance().JobList;
        // A fresh save gets one role per job. Job 1 starts at StarLevel 1 (unlocked), and every
        // other job starts at 0 (locked).
        m_roles = LoadData<List<RoleInstData>>(KEY_ROLES);
        if (m_roles == null)
        {
            m_roles = new List<RoleInstData>();
            for (int i = 0; i < jobs.Count; i++)
            {
                RoleInstData role = new RoleInstData();
                role.Job = jobs[i];
                if (role.Job == 1)
                    role.StarLevel = 1;
                m_roles.Add(role);
            }
            SaveData<List<RoleInstData>>(KEY_ROLES, m_roles);
        }
        else if (m_roles.Count < jobs.Count)
        {
            // Runs only when the saved list is shorter than JobList. Each job not found by a
            // linear search on Job is appended, while roles whose job is gone from the table stay
            // in the save.
            for (int i = 0; i < jobs.Count; i++)
            {
                bool found = false;
                foreach (RoleInstData role in m_roles)
                {
                    if (role.Job == jobs[i])
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    RoleInstData newRole = new RoleInstData();
                    newRole.Job = jobs[i];
                    if (newRole.Job == 1)
                        newRole.StarLevel = 1;
                    m_roles.Add(newRole);
                }
            }
            SaveData<List<RoleInstData>>(KEY_ROLES, m_roles);
        }

        // Brings achievement 4 in line with the number of roles at StarLevel 1. For example, 3
        // such roles and a stored value of 1 notify an increase of 2; when the stored value is
        // already equal or larger, nothing is sent.
        int unlockCount = 0;
        foreach (RoleInstData role in m_roles)
        {
            if (role.StarLevel == 1)
                unlockCount++;
        }
        unlockCount -= AchievementManager.Instance().GetAchievementValue(4);
        if (unlockCount > 0)
            AchievementManager.Instance().NotifyAchievementChange(4, unlockCount);
    }

    public bool IsUnlockAllPet()
    {
        for (int i = 0; i < m_pets.Count; i++)
        {
            // GetStatus serves as the owned flag. One unowned pet makes the result false, and an
            // empty list yields true.
            if (!m_pets[i].GetStatus)
                return false;
        }
        return true;
    }

    public bool IsUnlockAllRole()
    {
        for (int i = 0; i < m_roles.Count; i++)
        {
            RoleInstData role = m_roles[i];
            // VIP-only roles are skipped, so a locked VIP role does not stop the all-unlocked
            // result.
            if (role.IsVIPOnly())
                continue;
            if (role.IsLock())
                return false;
        }
        return true;
    }

    //初始化宠物数据，补充新增宠物
    private void InitPets()
    {
        List<int> petIDs = PetData.Instance().PetIDList;
        m_pets = LoadData<List<PetInstData>>(KEY_PETS);
        if (m_pets == null)
        {
            m_pets = new List<PetInstData>();
            for (int i = 0; i < petIDs.Count; i++)
            {
                PetInstData pet = new PetInstData();
                pet.PetTemplateID = petIDs[i];
                m_pets.Add(pet);
            }
            SaveData<List<PetInstData>>(KEY_PETS, m_pets);
        }
        else if (m_pets.Count < petIDs.Count)
        {
            // Missing pet IDs are appended as in InitRoles. The appended pets are written only if
            // the hatch check below saves, or later through SavePetInst.
            for (int i = 0; i < petIDs.Count; i++)
            {
                bool found = false;
                foreach (PetInstData pet in m_pets)
                {
                    if (pet.PetTemplateID == petIDs[i])
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    PetInstData newPet = new PetInstData();
                    newPet.PetTemplateID = petIDs[i];
                    m_pets.Add(newPet);
                }
            }
        }

        // HatchOverCheck runs on every pet without stopping at the first true, and a single save
        // covers all of them. Owned pets then bring achievement 3 in line the same way roles do
        // for achievement 4.
        bool hatched = false;
        int ownCount = 0;
        foreach (PetInstData pet in m_pets)
        {
            if (pet.HatchOverCheck())
                hatched = true;
            if (pet.GetStatus)
                ownCount++;
        }
        if (hatched)
            SaveData<List<PetInstData>>(KEY_PETS, m_pets);

        ownCount -= AchievementManager.Instance().GetAchievementValue(3);
        if (ownCount > 0)
            AchievementManager.Instance().NotifyAchievementChange(3, ownCount);
    }

    public void InitData()
    {
        // Items come first, and the achievement flags and values are initialised before InitRoles
        // and InitPets read them and notify changes. The audio mute is applied from the saved
        // flags before roles and pets are set up.
        InitItems();
        AchievementManager.Instance().InitFlags();
        AchievementManager.Instance().InitAchievement();
        SystemSetManager.Instance().InitFlag();
        m_smoney = LoadData<int>(KEY_SMONEY);
        m_money = LoadData<int>(KEY_MONEY);
        m_isVIP = LoadData<bool>(KEY_VIPFLAG);
        m_vipGiftCount = LoadData<int>(KEY_VIPGIFT);
        m_hasNoviceGift = LoadData<bool>(KEY_NOVICEGIFT);
        m_tutorialFlag = LoadData<int>(KEY_TUTORIAL);
        m_curPetID = LoadData<int>(KEY_CURPETID);
        AudioManager.instance.SetBGMMute(GetAudioBGM());
        AudioManager.instance.SetEffectMute(GetAudioGame());
        InitRoles();
        InitPets();

        //每天第一次登录
        DateTime lastTime = new DateTime(LoadData<long>(KEY_VIPLASTTIME));
        DateTime lastDate = lastTime.Date;
        if (lastDate.CompareTo(DateTime.Now.Date) < 0)
        {
            UpdataVIPGiftCount(GlobalValueData.Instance().VIPGiftCount);
            AchievementManager.Instance().NotifyAchievementChange(2, 1);
            UpdateTodayGiftFlag(false);
            SaveData<long>(KEY_VIPLASTTIME, DateTime.Now.Date.Ticks);
            if (AchievementManager.Instance().GetAchievementValue(2) == 1)
            {
                UpdateMoney(GlobalValueData.Instance().InitMoney);
                UpdateSmoney(GlobalValueData.Instance().InitSmoney);
            }
        }
    }

    /// <summary>
    /// Deletes every save key from PlayerPrefs. The cached fields of a live instance keep their
    /// values until InitData runs again.
    /// </summary>
    public static void ClearAllData()
    {
        ClearData(KEY_ITEM);
        ClearData(KEY_ROLES);
        ClearData(KEY_MONEY);
        ClearData(KEY_SMONEY);
        ClearData(KEY_VIPFLAG);
        ClearData(KEY_VIPGIFT);
        ClearData(KEY_VIPLASTTIME);
        ClearData(KEY_NOVICEGIFT);
        ClearData(KEY_TUTORIAL);
        ClearData(KEY_PETS);
        ClearData(KEY_CURPETID);
        ClearData(KEY_ACHIEVEMENTVALUES);
        ClearData(KEY_ACHIEVEMENTSCORE);
        ClearData(KEY_ACHIEVEMENTFLAGS);
        ClearData(KEY_ACHIEVEMENTGIFTFLAG);
        ClearData(KEY_GIFTCDKEY);
        ClearData(KEY_AUDIOBGM);
        ClearData(KEY_AUDIOGAME);
        ClearData(KEY_TODAYGIFTFLAG);
        ClearData(KEY_TODAYGIFTCOUNT);
        ClearData(KEY_CDKEYRECORD);
    }

    public static T LoadData<T>(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            // Reverses SaveData: Base64, then XOR, then BinaryFormatter with SaveDataBinder
            // limiting which types can be created. Any exception, whether from a bad string, a
            // rejected type or a failed cast to T, yields default(T), the same as a missing key.
            try
            {
                string text = PlayerPrefs.GetString(key);
                byte[] bytes = Convert.FromBase64String(text);
                Decrypt(bytes);
                MemoryStream stream = new MemoryStream(bytes);
                IFormatter formatter = new BinaryFormatter();
                formatter.Binder = new SaveDataBinder();
                return (T)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                return default(T);
            }
        }
        return default(T);
    }

    public static void LoadData<T>(string key, out T value)
    {
        value = LoadData<T>(key);
    }

    public static void SaveData<T>(string key, T value)
    {
        // Serializes, XOR-masks and Base64-encodes the value so it fits in a PlayerPrefs string; a
        // type that BinaryFormatter cannot serialize throws here.
        MemoryStream stream = new MemoryStream();
        IFormatter formatter = new BinaryFormatter();
        formatter.Serialize(stream, value);
        byte[] bytes = stream.ToArray();
        Encrypt(bytes);
        string text = Convert.ToBase64String(bytes);
        PlayerPrefs.SetString(key, text);
    }

    public static void ClearData(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    /// <summary>
    /// XOR is its own inverse, so one routine serves both directions. Byte i uses key byte i %
    /// s_keyLength; with a 4-byte key, for example, byte 6 uses key byte 2.
    /// </summary>
    private static void XorWithKey(byte[] data, int length)
    {
        for (int i = 0; i < length; i++)
        {
            data[i] ^= s_key[i % s_keyLength];
        }
    }

    /// <summary>
    /// Works on int values, using each key byte shifted right by 3, so values below 32 stay below
    /// 32 and applying it twice restores them: the check part of the CD-key codes.
    /// </summary>
    public static void WorkTypeSort(ref List<int> data, int length)
    {
        // length may be smaller than data.Count to mask only a leading part of the list.
        for (int i = 0; i < length; i++)
        {
            data[i] ^= s_key[i % s_keyLength] >> 3;
        }
    }

    /// <summary>
    /// Masks the whole buffer in place; Decrypt applies the identical operation to undo it.
    /// </summary>
    private static void Encrypt(byte[] data)
    {
        XorWithKey(data, data.Length);
    }

    private static void Decrypt(byte[] data)
    {
        XorWithKey(data, data.Length);
    }

    //只允许存档用到的类型被反序列化
    private sealed class SaveDataBinder : SerializationBinder
    {
        /// <summary>
        /// Throws SerializationException when the name cannot be resolved or the type is not
        /// allowed, and LoadData turns that exception into default(T).
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
                throw new SerializationException("Type not allowed: " + typeName);
            return type;
        }

        private static bool IsAllowed(Type type)
        {
            // Arrays are judged by their element type. Primitives, enums, string, DateTime,
            // TimeSpan and decimal pass directly. A generic type must come from
            // System.Collections.Generic with every type argument allowed in turn, so
            // List<RoleInstData> passes. Any other type must be declared in the same assembly as
            // RoleDataManager.
            if (type.IsArray)
                return IsAllowed(type.GetElementType());
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(decimal))
                return true;
            if (type.IsGenericType)
            {
                if (type.Namespace != "System.Collections.Generic")
                    return false;
                foreach (Type arg in type.GetGenericArguments())
                {
                    if (!IsAllowed(arg))
                        return false;
                }
                return true;
            }
            return type.Assembly == typeof(RoleDataManager).Assembly;
        }
    }
}
