/*
 * Runs a shop window built from NGUI widgets. Awake finds the close and top-up buttons, two
 * balance labels, the tab toggles and the scroll view's grid by fixed child paths, and wires their
 * events. Selecting a tab resets the scroll and passes the tab index to MallLogic.OnTypeSelect.
 * InitCurPageInfo fills the grid from a list of templates, and RefreshItem redraws a single slot.
 * Rows are UIMallItem components created from an asset bundle as needed and kept in _ListItems for
 * reuse; spare rows are hidden, never destroyed, and each row's buy button sends its item type ID
 * to MallLogic.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMallDialog : MonoBehaviour
{
    private UIButton _BtnClose;

    private UILabel _LabelMoney;
    private UIButton _BtnAddMoney;

    private UILabel _LabelSmoney;
    private UIButton _BtnAddSmoney;

    private List<UIToggle> _TabItems;

    private UIPanel _PanelCommon;

    private UIGrid _GridMallItemCommon;

    private List<UIMallItem> _ListItems;

    private UIScrollView _ScrollView;

    void Awake()
    {
        Transform trans = null;
        trans = this.transform.FindChild("BtnClose");
        _BtnClose = trans.GetComponent<UIButton>();
        EventDelegate.Add(_BtnClose.onClick, OnBtnCloseClick);

        trans = this.transform.FindChild("SpriteMoneyInfo/LabelMoney");
        _LabelMoney = trans.GetComponent<UILabel>();
        trans = this.transform.FindChild("SpriteMoneyInfo/BtnAddMoney");
        _BtnAddMoney = trans.GetComponent<UIButton>();
        EventDelegate.Add(_BtnAddMoney.onClick, OnBtnAddMoneyClick);

        trans = this.transform.FindChild("SpriteSmoneyInfo/LabelSmoney");
        _LabelSmoney = trans.GetComponent<UILabel>();
        trans = this.transform.FindChild("SpriteSmoneyInfo/BtnAddSmoney");
        _BtnAddSmoney = trans.GetComponent<UIButton>();
        EventDelegate.Add(_BtnAddSmoney.onClick, OnBtnAddSmoneyClick);


        _TabItems = new List<UIToggle>();
        trans = this.transform.FindChild("TabGroup");
        // The loop count comes from TabGroup's child count, but each toggle is looked up by the
        // name TabItem0, TabItem1 and so on, so every child of TabGroup must follow that naming
        // for the lookup to find it.
        for (int i = 0; i < trans.transform.childCount; i++)
        {
            Transform tabTrans = this.transform.FindChild("TabGroup/TabItem" + i);
            UIToggle toggle = tabTrans.GetComponent<UIToggle>();
            _TabItems.Add(toggle);
            EventDelegate.Add(toggle.onChange, OnTabChange);
        }

        trans = this.transform.FindChild("PanelCommon");
        _PanelCommon = trans.GetComponent<UIPanel>();

        trans = this.transform.FindChild("PanelCommon/ScrollView");
        _ScrollView = trans.GetComponent<UIScrollView>();
        // The first UIGrid found under the scroll view becomes the parent that AddItem attaches
        // new rows to.
        _GridMallItemCommon = trans.GetComponentInChildren<UIGrid>();

        _ListItems = new List<UIMallItem>();
    }

    private void OnBtnCloseClick()
    {
        gameObject.SetActive(false);

        MallLogic.Instance().onMallDialogClose();
    }

    private void OnBtnAddMoneyClick()
    {
        // The money and Smoney top-up buttons make the same call with argument 1.
        MallLogic.Instance().ShowMallDialog(1);
    }

    private void OnBtnAddSmoneyClick()
    {
        MallLogic.Instance().ShowMallDialog(1);
    }

    /// <summary>
    /// NGUI raises onChange both for the toggle being switched off and for the one being switched
    /// on; the value check keeps only the newly selected tab, so each switch reaches MallLogic
    /// once.
    /// </summary>
    private void OnTabChange()
    {
        UIToggle cur = UIToggle.current;
        if (_TabItems.Contains(cur) && cur.value == true)
        {
            int index = _TabItems.IndexOf(cur);
            DebugManager.Instance().Log("TabSelect:" + index);

            // The scroll offset is reset before the new type loads so the next page does not open
            // at the previous page's position.
            _ScrollView.SetDragAmount(0f, 0f, false);


            MallLogic.Instance().OnTypeSelect(index);

        }

    }

    /// <summary>
    /// Updates the balances and switches on the toggle at index type, which routes through
    /// OnTabChange when its state changes; a negative or too-large type leaves the current tab as
    /// it is.
    /// </summary>
    public void InitInfo(int type)
    {
        _LabelMoney.text = RoleDataManager.Instance().GetMoney().ToString();
        _LabelSmoney.text = RoleDataManager.Instance().GetSmoney().ToString();
        if (type < _TabItems.Count && type >= 0)
        {
            _TabItems[type].value = true;
        }
        
    }


    public void RefreshItem(ItemTemplate temp)
    {
        _LabelMoney.text = RoleDataManager.Instance().GetMoney().ToString();
        _LabelSmoney.text = RoleDataManager.Instance().GetSmoney().ToString();

        // ShopSlot is 1-based, so slot 1 maps to _ListItems[0]; with 4 rows, slots 1 through 4
        // pass (4 < 5) and slot 5 is skipped.
        if (temp.ShopSlot < _ListItems.Count + 1)
        {
            _ListItems[temp.ShopSlot - 1].InitMallItem(temp);
        }
    }

    /// <summary>
    /// Rows grow to match the list but never shrink: with 6 rows and 4 items, the rows at index 4
    /// and 5 are hidden and kept for a later, longer page.
    /// </summary>
    public void InitCurPageInfo(List<ItemTemplate> mallItems,bool isRepositionNow = true)
    {


        _LabelMoney.text = RoleDataManager.Instance().GetMoney().ToString();
        _LabelSmoney.text = RoleDataManager.Instance().GetSmoney().ToString();

        if (_ListItems.Count < mallItems.Count)
        {
            for (int i = _ListItems.Count; i < mallItems.Count; i++)
            {
                AddItem();
            }
        }

        for (int i = 0; i < _ListItems.Count; i++)
        {
            UIMallItem item = _ListItems[i];
            if (i >= mallItems.Count)
            {
                item.gameObject.SetActive(false);
                continue;
            }

            item.gameObject.SetActive(true);
            item.InitMallItem(mallItems[i]);
        }

       
        _ScrollView.UpdateScrollbars();

        // repositionNow asks the UIGrid to lay out its children on its next update; passing false
        // leaves the current layout.
        _GridMallItemCommon.repositionNow = isRepositionNow;

    }

    /// <summary>
    /// The grid's child count before the add gives the new row's name index, for example MallItem3
    /// when three children already exist; UIMallItem is attached at runtime, so the prefab must
    /// contain the children its Awake looks up.
    /// </summary>
    private void AddItem()
    {
        int count = _GridMallItemCommon.transform.childCount;

        AssetBundle itemBundle = VFS.AssetBundleManager.Instance().GetAssetBundle("media/UI/MallItem.dat");
        GameObject item = NGUITools.AddChild(_GridMallItemCommon.gameObject, (GameObject)itemBundle.mainAsset);
        item.name = "MallItem" + count;


        UIMallItem comp = item.AddComponent<UIMallItem>();

        _ListItems.Add(comp);


    }

}

/// <summary>
/// One shop row. It remembers the item type ID of the template it last showed, so the buy button
/// can report it.
/// </summary>
public class UIMallItem : MonoBehaviour
{
    private UISprite _ItemIcon;
    private UISprite _CostIcon;
    private UILabel _LabelName;
    private UILabel _LabelInfo;
    private UILabel _LabelOwn;
    private UILabel _LabelCost;

    private UIButton _BtnBuy;


    /// <summary>
    /// Set by InitMallItem; it keeps the default 0 until a template is shown.
    /// </summary>
    private int _mallItemID;

    void Awake()
    {
        Transform trans = null;
        trans = this.gameObject.transform.FindChild("ItemIcon");
        _ItemIcon = trans.GetComponent<UISprite>();
        trans = this.gameObject.transform.FindChild("LabelName");
        _LabelName = trans.GetComponent<UILabel>();
        trans = this.gameObject.transform.FindChild("LabelInfo");
        _LabelInfo = trans.GetComponent<UILabel>();
        trans = this.transform.FindChild("LabelOwn");
        _LabelOwn = trans.GetComponent<UILabel>();
        trans = this.gameObject.transform.FindChild("LabelCost");
        _LabelCost = trans.GetComponent<UILabel>();
        trans = this.gameObject.transform.FindChild("BtnBuy");
        _BtnBuy = trans.GetComponent<UIButton>();
        EventDelegate.Add(_BtnBuy.onClick, onBtnBuyClicked);
        trans = this.gameObject.transform.FindChild("CostIcon");
        _CostIcon = trans.GetComponent<UISprite>();
    }

    private void onBtnBuyClicked()
    {
        MallLogic.Instance().OnMallItemBuyClick(_mallItemID);
    }

   
    
    public void InitMallItem(ItemTemplate item)
    {

        _mallItemID = item.ItemTypeID;
        _LabelName.text = item.Name;
        _LabelInfo.text = item.Introduction;
        _LabelCost.text = item.Price.ToString();
        _ItemIcon.spriteName = item.Icon;
        // SaleType is used as a 1-based index into SaleIconList, so SaleType 1 takes entry 0.
        _CostIcon.spriteName = GlobalStringData.Instance().SaleIconList[item.SaleType - 1];

        // The owned amount depends on what the template sells: an item count by type ID, or the
        // money or Smoney balance; any other kind stays 0. The label is shown only when
        // ShowOwnCount is true.
        int curOwn = 0;
        if (item.IsItem())
        {
            curOwn = RoleDataManager.Instance().GetItemCount(_mallItemID);
        }
        else if (item.IsMoney())
        {
            curOwn = RoleDataManager.Instance().GetMoney();
        }
        else if (item.IsSmoney())
        {
            curOwn = RoleDataManager.Instance().GetSmoney();
        }

        _LabelOwn.text = FormatString.Instance().Format(GlobalStringData.Instance().MallItemOwn, curOwn.ToString());

        _LabelOwn.gameObject.SetActive(item.ShowOwnCount());

    }
}
