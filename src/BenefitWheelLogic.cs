/*
 * Runs the paid lucky wheel. A lazily created singleton loads the wheel dialog bundle on first
 * show and reuses the dialog after that. DoWheelLoot charges money, rolls a loot row by weighted
 * rate and starts the wheel animation on that row's slot. DoReward then pays the row kept in
 * _pendingLoot, so the two calls must happen in that order.
 */
using UnityEngine;
using System.Collections.Generic;

public class BenefitWheelLogic : LogicBase
{
    private static BenefitWheelLogic _instance = null;
    private UIBenefitWheelDialog _wheelDialog;
    private string _wheelDialogUrl;

    /// <summary>
    /// Loot rolled by DoWheelLoot but not yet paid. DoReward pays it and clears it.
    /// </summary>
    private LootTemplate _pendingLoot;

    public static BenefitWheelLogic Instance()
    {
        if (_instance == null)
        {
            _instance = new BenefitWheelLogic();
        }

        return _instance;
    }

    public override void Init()
    {
        base.Init();
    }

    public void ShowWheelDialog()
    {
        AudioManager.instance.PlayDialogAudio(GameDef.DialogOpenAudio);

        if (_wheelDialog == null)
        {
            _wheelDialogUrl = "media/UI/BenefitWheelDialog.dat";
            List<string> bundleNames = new List<string>();

            bundleNames.Add(_wheelDialogUrl);

            VFS.AssetLoadManager.Instance().LoadAssets(ref bundleNames, new VFS.AssetBundleLoadProgress(OnWheelDialogLoaded));
        }
        else
        {
            _wheelDialog.RefreshMoneyInfo();
            _wheelDialog.gameObject.SetActive(true);
        }


    }

    public void UpdateMoneyInfo()
    {
        // Refreshes only a dialog that exists and is visible.
        if (_wheelDialog != null && _wheelDialog.gameObject.activeSelf)
        {
            _wheelDialog.RefreshMoneyInfo();
        }
    }
    void OnWheelDialogLoaded(float p)
    {
        if (p >= 1)
        {
            AssetBundle bundle = VFS.AssetBundleManager.Instance().GetAssetBundle(_wheelDialogUrl);
            if (bundle != null)
            {
                GameObject dialog = GUIManager.Instance().AddDialogToUI(bundle, true);
                _wheelDialog = dialog.AddComponent<UIBenefitWheelDialog>();
                _wheelDialog.RefreshMoneyInfo();
            }
        }
    }

    /// <summary>
    /// Requires the dialog to be loaded, since it is refreshed and animated here without a null
    /// check.
    /// </summary>
    public void DoWheelLoot()
    {
        int curMoney = RoleDataManager.Instance().GetMoney();
        curMoney -= GlobalValueData.Instance().WheelLootCost;

        // Not enough money, for example 50 against a cost of 80 giving -30: the shortage notice is
        // shown and nothing is deducted.
        if (curMoney < 0)
        {
            MallLogic.Instance().NoticeUnconsume(1, GlobalValueData.Instance().WheelLootCost, null);
            return;
        }

        // The cost is deducted before the roll.
        RoleDataManager.Instance().UpdateMoney(curMoney);
        _wheelDialog.RefreshMoneyInfo();

        List<LootTemplate> tLoot = LootData.Instance().GetDataByID(GlobalValueData.Instance().WheelLootID);

        if (tLoot == null)
        {
            DebugManager.Instance().Log("DoWheelLoot()无对应的模板记录 LootID " + GlobalValueData.Instance().WheelLootID);
            return;
        }

        // The roll value comes from the first row's level rate. Each row's LootRate is subtracted
        // until the value reaches zero or below. For example, 45 with rates 30, 20, 50 gives 15,
        // then -5, so the second row wins. If the rates run out first, no slot is played.
        int rIndex = LootData.Instance().GetLootRateValue(tLoot[0].GetLootLevelRate());

        for (int i = 0; i < tLoot.Count; ++i)
        {
            LootTemplate tl = tLoot[i];
            rIndex -= tl.LootRate;

            if (rIndex <= 0)
            {
                // LootSlot is 1-based, while the wheel animation takes a 0-based slot.
                _wheelDialog.WheelActionPlay(tl.LootSlot - 1);
                _pendingLoot = tl;
                break;
            }
        }


    }

    public void DoReward()
    {
        if (_pendingLoot != null)
        {
            switch (_pendingLoot.LootType)
            {
                // Each loot type pays LootValueMax as a fixed amount, added to the current balance
                // or item count.
                case LootType.money:
                    {
                        int cVlaue = RoleDataManager.Instance().GetMoney();
                        RoleDataManager.Instance().UpdateMoney(cVlaue + _pendingLoot.LootValueMax);
                        SystemNoticeManager.Instance().ShowSystemInfo(GlobalStringData.Instance().MoneyRewardText + "X" + _pendingLoot.LootValueMax);
                    }
                    break;
                case LootType.diamond:
                    {
                        int cVlaue = RoleDataManager.Instance().GetSmoney();
                        RoleDataManager.Instance().UpdateSmoney(cVlaue + _pendingLoot.LootValueMax);
                        SystemNoticeManager.Instance().ShowSystemInfo(GlobalStringData.Instance().SmoneyRewardText + "X" + _pendingLoot.LootValueMax);
                    }
                    break;
                case LootType.slotitem:
                    {
                        int cVlaue = RoleDataManager.Instance().GetItemCount(_pendingLoot.LootItemID);
                        ItemTemplate tp = ItemData.Instance().GetTemplate(_pendingLoot.LootItemID);

                        RoleDataManager.Instance().UpdateItem(_pendingLoot.LootItemID, cVlaue + _pendingLoot.LootValueMax);

                        SystemNoticeManager.Instance().ShowSystemInfo(GlobalStringData.Instance().ItemRewardText + tp.Name + "X" + _pendingLoot.LootValueMax);
                    }
                    break;
            }

            // Clearing the pending loot makes a repeated DoReward call pay nothing.
            _pendingLoot = null;
        }
    }
}
