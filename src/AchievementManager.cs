/*
 * Tracks each achievement's progress counter and completion bit, grants achievement rewards, and
 * hands out gift packs once the achievement score is high enough. RoleDataManager supplies and
 * saves the counters, the completion flag ints and the gift flag int. InitFlags and
 * InitAchievement must run before the query and notify methods, which use those lists without null
 * checks. NotifyAchievementChange updates a counter, checks the templates for that condition, and
 * calls GrantReward for each newly met one. GrantReward adds score or unlocks a pet, then sets the
 * completion bit. The two dialogs are loaded from asset bundles on first show and reused after
 * that.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementManager : MonoBehaviour
{

    /// <summary>
    /// Reward kinds matched in GrantReward. Any type other than score or pet only marks the
    /// achievement finished.
    /// </summary>
    public const int RewardTypeNone = 0;

    public const int RewardTypeScore = 1;

    public const int RewardTypePet = 2;

    /// <summary>
    /// Each int in _achievementFlags holds this many completion bits, so achievement ID 37 lives in
    /// entry 1, bit 5.
    /// </summary>
    public const int FlagBitsPerInt = 32;

    private UIAchievementGiftDialog _giftDialog;

    private UIAchievementDialog _achievementDialog;

    private string _giftDialogUrl;

    private string _achievementDialogUrl;

    public string _achievementItemUrl;

    /// <summary>
    /// Packed completion bits, one per achievement ID. The list grows with zero entries when a
    /// higher ID is queried or set.
    /// </summary>
    private List<int> _achievementFlags;

    /// <summary>
    /// Progress counter per condition ID. InitAchievement pads the list to at least 20 entries.
    /// </summary>
    private List<int> _achievementValues;

    private static AchievementManager _instance;

    /// <summary>
    /// Claimed-gift bits, one per gift ID, kept in a single int.
    /// </summary>
    private int _giftFlags;

    /// <summary>
    /// Returns null until Awake has run on the scene instance.
    /// </summary>
    public static AchievementManager Instance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
    }

    public void InitFlags()
    {
        _achievementFlags = RoleDataManager.Instance().GetAchievementFlags();
        if (_achievementFlags == null)
        {
            _achievementFlags = new List<int>();
        }

        // The gift flags are a plain int, so no null fallback is needed here.
        _giftFlags = RoleDataManager.Instance().GetAchievementGiftFlag();
    }

    public void ShowGiftDialog()
    {
        // The gift dialog URL is assigned only in ShowAchievementDialog, so the gift dialog is
        // normally built by OnAssetsLoaded after that call.
        if (_giftDialog == null)
        {
            CreateGiftDialog();
        }

        _giftDialog.gameObject.SetActive(true);
        _giftDialog.InitInfo();
    }
    public void ShowAchievementDialog()
    {
        if (_achievementDialog == null)
        {
            // First open: all three bundles are requested together, and both dialogs are built in
            // the load callback instead of here.
            List<string> bundleNames = new List<string>();
            _achievementDialogUrl = "media/UI/AchievementDialog.dat";
            _achievementItemUrl = "media/UI/AchievementItem.dat";
            _giftDialogUrl = "media/UI/AchievementGiftDialog.dat";
            bundleNames.Add(_achievementItemUrl);
            bundleNames.Add(_achievementDialogUrl);
            bundleNames.Add(_giftDialogUrl);
            VFS.AssetLoadManager.Instance().LoadAssets(ref bundleNames, new VFS.AssetBundleLoadProgress(OnAssetsLoaded));
        }
        else
        {
            _achievementDialog.gameObject.SetActive(true);
            _achievementDialog.InitInfo();
        }
    }

    void OnAssetsLoaded(float progress)
    {
        // The loader reports intermediate progress as well, and the dialogs are built only once
        // loading reaches 1. The achievement dialog is shown right away, while CreateGiftDialog
        // leaves the gift dialog hidden.
        if (progress >= 1)
        {
            CreateAchievementDialog();
            CreateGiftDialog();
        }
    }

    void CreateGiftDialog()
    {
        AssetBundle dialogBundle = VFS.AssetBundleManager.Instance().GetAssetBundle(_giftDialogUrl);
        if (dialogBundle != null)
        {
            GameObject dialog = GUIManager.Instance().AddDialogToUI(dialogBundle, false);
            _giftDialog = dialog.AddComponent<UIAchievementGiftDialog>();
            _giftDialog.gameObject.SetActive(false);
        }
    }
    void CreateAchievementDialog()
    {
        AssetBundle dialogBundle = VFS.AssetBundleManager.Instance().GetAssetBundle(_achievementDialogUrl);
        if (dialogBundle != null)
        {
            GameObject dialog = GUIManager.Instance().AddDialogToUI(dialogBundle, false);
            _achievementDialog = dialog.AddComponent<UIAchievementDialog>();
            _achievementDialog.InitInfo();
        }
    }

    public int GetAchievementValue(int index)
    {
        // Out-of-range indices read as 0 instead of throwing.
        if (index < 0 || index >= _achievementValues.Count)
        {
            return 0;
        }

        return _achievementValues[index];
    }
    public void UpdateAchievementValue(int index, int value)
    {
        // Writes to an index outside the padded list are silently ignored. The value is only saved
        // when a later notify or init persists the list.
        if (index < 0 || index >= _achievementValues.Count)
        {
            return;
        }

        _achievementValues[index] = value;
    }
    public void InitAchievement()
    {
        _achievementValues = RoleDataManager.Instance().GetAchievementValues();
        if (_achievementValues == null)
        {
            _achievementValues = new List<int>();
            // No saved data: 20 zero counters are created and saved at once.
            for (int i = 0; i < 20; ++i)
            {
                _achievementValues.Add(0);
            }
            RoleDataManager.Instance().SaveAchievementValues(_achievementValues);

        }
        else if (_achievementValues.Count < 20)
        {
            // Saved data shorter than 20, for example 15 entries, gets 5 zero entries appended and
            // is saved again.
            for (int i = _achievementValues.Count; i < 20; ++i)
            {
                _achievementValues.Add(0);
            }
            RoleDataManager.Instance().SaveAchievementValues(_achievementValues);
        }
    }

    public bool IsAchievementFinish(int ID)
    {
        int index = ID / FlagBitsPerInt;
        int offset = ID % FlagBitsPerInt;

        // Querying can grow the list too: asking about ID 70 with two stored ints appends one zero
        // entry so that index 2 exists.
        if (index >= _achievementFlags.Count)
        {
            for (int i = _achievementFlags.Count; i <= index; ++i)
            {
                _achievementFlags.Add(0);
            }
        }

        int bit = (1 << offset) & _achievementFlags[index];
        return (bit != 0);
    }
    public bool IsGiftGot(int ID)
    {
        // All gift IDs share one int, one bit each.
        return ((1 << ID & _giftFlags) != 0);
    }
    public void SetGiftGot(int ID)
    {
        _giftFlags |= (1 << ID);
    }
    public void AchievementFinish(int ID)
    {
        int index = ID / FlagBitsPerInt;
        int offset = ID % FlagBitsPerInt;

        if (index >= _achievementFlags.Count)
        {
            for (int i = _achievementFlags.Count; i <= index; ++i)
            {
                _achievementFlags.Add(0);
            }
        }

        _achievementFlags[index] |= (1 << offset);
    }

    /// <summary>
    /// Conditions 5, 7 and 8 keep the best value seen. Every other condition accumulates, so 3 then
    /// 4 gives 7. The value is stored before the matching templates are checked, and both lists are
    /// saved after.
    /// </summary>
    public void NotifyAchievementChange(int ConditionID, int Value = 1)
    {
        int CurValue = _achievementValues[ConditionID];

        List<AchievementTemplate> tList = AchievementData.Instance().GetTemplateByCondition(ConditionID);

        switch (ConditionID)
        {
            case AchievementType.Distance:
            case AchievementType.BoxGet:
            case AchievementType.ScoreTotal:
                {
                    if (CurValue < Value)
                    {
                        CurValue = Value;
                    }

                }
                break;
            default:
                {
                    CurValue += Value;
                }
                break;
        }

        // Stored before any reward is granted, so a reward that re-enters (a pet feeding condition
        // 3) builds on this value and is not overwritten by it.
        _achievementValues[ConditionID] = CurValue;
        foreach (AchievementTemplate template in tList)
        {
            // Already-finished templates are skipped, so each reward is granted once. One notify
            // can finish several templates whose thresholds the new value reaches.
            if (IsAchievementFinish(template.AchievementID))
            {
                continue;
            }

            DebugManager.Instance().Log(template.ConditionDisc + " 当前:" + CurValue);

            if (template.ConditionValue <= CurValue)
            {
                GrantReward(template);
            }

        }

        // Both lists are saved here, so completion bits set by GrantReward during the loop are
        // persisted with the counters.
        RoleDataManager.Instance().SaveAchievementValues(_achievementValues);
        RoleDataManager.Instance().SaveAchievementFlags(_achievementFlags);
    }
    void GrantReward(AchievementTemplate template)
    {
        switch (template.RewardType)
        {
            case RewardTypePet:
                {
                    // The pet case returns early and sets the completion bit itself. If the pet
                    // lookup gives null, the achievement stays unfinished and is checked again on
                    // the next notify for its condition.
                    PetInstData pet = RoleDataManager.Instance().GetPetInst(PetLogic.Instance().GetPetIndexByID(template.RewardID));
                    if (pet != null)
                    {
                        // An already-unlocked pet still completes the achievement, but it triggers
                        // no notice and no condition-3 notify.
                        if (pet.GetStatus == false)
                        {
                            pet.GetStatus = true;
                            RoleDataManager.Instance().SavePetInst();
                            SystemNoticeManager.Instance().ShowSystemInfo(FormatString.Instance().Format(GlobalStringData.Instance().PetUnlockFormat, pet.GetTemplate().PetName));
                            // Unlocking a pet feeds condition 3, which re-enters
                            // NotifyAchievementChange before the outer call saves; the outer call
                            // has already stored its value, so both increments are kept.
                            Instance().NotifyAchievementChange(3, 1);
                        }

                        AchievementFinish(template.AchievementID);
                    }


                }
                return;
            case RewardTypeScore:
                // Score rewards are added to the stored score. For example, current score 40 plus
                // RewardValue 15 stores 55.
                RoleDataManager.Instance().UpdateAchievementScore(GetCurScore() + template.RewardValue);
                break;
        }

        AchievementFinish(template.AchievementID);
    }

    public int GetCurScore()
    {
        return RoleDataManager.Instance().GetAchievementScore();
    }

    public void GetAchievementGift(int ID)
    {
        if (IsGiftGot(ID))
        {
            return;
        }

        AchievementGiftTemp temp = AchievementGiftData.Instance().GetTemplate(ID);

        // The score is only compared with the gift's threshold and is not deducted. For example, a
        // score of 55 passes a threshold of 50 and still reads 55 afterwards.
        if (temp.AchievementValue > GetCurScore())
        {
            DebugManager.Instance().Log("积分不足");
            return;
        }

        // Source 4 is forwarded to GetGiftItem, which passes it to the analytics calls.
        GetGiftItem(temp.GiftID, 4);

        SetGiftGot(ID);
        // The flag is set and saved only after the items have been paid.
        RoleDataManager.Instance().SaveAchievementGiftFlag(_giftFlags);

        // Refreshes an open gift dialog so it shows the newly claimed state.
        if (_giftDialog != null && _giftDialog.gameObject.activeSelf)
        {
            _giftDialog.InitInfo();
        }
    }
    /// <summary>
    /// Pays each item in the gift template. Money, soft currency and stack items are read,
    /// increased by m_count and written back. Role and pet items are handed to their own unlock
    /// logic. A Source of 0 skips every Umeng.GA.Bonus report, and a positive Source is cast to the
    /// analytics bonus source enum.
    /// </summary>
    public void GetGiftItem(int giftID, int Source = 0)
    {
        RoleDataManager rd = RoleDataManager.Instance();
        GiftTemplate gift = GiftData.Instance().GetTemplate(giftID);
        List<GiftItem> items = gift.GetGiftItems();

        for (int i = 0; i < items.Count; ++i)
        {
            GiftItem item = items[i];

            int CurValue = 0;
            if (item.IsMoney())
            {
                CurValue = rd.GetMoney();
                CurValue += item.m_count;

                rd.UpdateMoney(CurValue);
                SystemNoticeManager.Instance().ShowSystemInfo(GlobalStringData.Instance().MoneyRewardText + item.m_count);

                if (Source > 0)
                {
                    Umeng.GA.Bonus(item.m_count, (Umeng.GA.BonusSource)Source);
                }
            }
            else if (item.IsSmoney())
            {
                CurValue = rd.GetSmoney();
                CurValue += item.m_count;

                rd.UpdateSmoney(CurValue);
                SystemNoticeManager.Instance().ShowSystemInfo(GlobalStringData.Instance().SmoneyRewardText + item.m_count);

                if (Source > 0)
                {
                    Umeng.GA.Bonus(item.m_count, (Umeng.GA.BonusSource)Source);
                }
            }
            else if (item.IsItem())
            {
                CurValue = rd.GetItemCount(item.m_id);
                CurValue += item.m_count;

                ItemTemplate t_item = ItemData.Instance().GetTemplate(item.m_id);
                rd.UpdateItem(item.m_id, CurValue);
                SystemNoticeManager.Instance().ShowSystemInfo(GlobalStringData.Instance().ItemRewardText + t_item.Name + "X" + item.m_count);
                if (Source > 0)
                {
                    Umeng.GA.Bonus("item" + item.m_id, item.m_count, t_item.Price, (Umeng.GA.BonusSource)Source);
                }
            }
            else if (item.IsRole())
            {
                PlayerSelectLogic.Instance().RoleUnlockSuccess(item.m_id);

                if (Source > 0)
                {
                    Umeng.GA.Bonus("role" + item.m_id, 1, 0, (Umeng.GA.BonusSource)Source);
                }
            }
            else if (item.IsPet())
            {
                PetLogic.Instance().PetBuySuccess(item.m_id);

                if (Source > 0)
                {
                    Umeng.GA.Bonus("pet" + item.m_id, 1, 0, (Umeng.GA.BonusSource)Source);
                }
            }
        }
    }
}
