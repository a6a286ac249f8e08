/*
 * Handles shop purchases and the top-up prompts shown when the player lacks coins or gems. A
 * purchase enters at OnMallItemBuyClick. It arrives there either directly or from NoticeUnconsume,
 * which picks a top-up item by the amount needed and stores a continuation. ItemConsumeCheck
 * deducts coins or gems, or hands real-money items to IAPLogic and stops; NoticeBuySuccess later
 * completes those. OnMallItemBuySuccess grants the item through ItemAddToRole and refreshes the
 * money and pet-food displays. The shop dialog is built from asset bundles on first show and
 * reactivated afterwards, with _curPager tracking the open page.
 */
using System.Collections;
using System.Collections.Generic;
using VFS;
using UnityEngine;
using System.Security.Cryptography;
using Umeng;

public class MallLogic : LogicBase 
{

	/// <summary>
	/// Pay source codes kept as ints; NoticeBuySuccess casts the int it receives to
	/// Umeng.GA.PaySource.
	/// </summary>
	public const int PAY_SOURCE_SYSTEM_NOTICE_BUY = 0;
	public const int PAY_SOURCE_MENU_MALL = 1;
	public const int PAY_SOURCE_BENEFIT_WHEEL = 2;

	RoleDataManager _roleDataMgr = null;

	/// <summary>
	/// Zero-based index of the shop page last shown; ItemData pages are one-based, so lookups pass
	/// _curPager + 1.
	/// </summary>
	int _curPager;
	static private MallLogic _mallLogic = null; 
	UIMallDialog _mallDialog = null;

	string _bundlePath;


	public delegate void NoticeUnconsumeContinueOp();
	private NoticeUnconsumeContinueOp _unconsumeContinueOp = null;
	/// <summary>
	/// Top-up item the stored continuation belongs to; OnMallItemBuyClick runs the continuation
	/// only when the bought item matches this id.
	/// </summary>
	private int _unconsumeItemID = 0;


	/// <summary>
	/// Item waiting on the player's answer in the confirm notice; OnNoticeOKBtn reads and clears
	/// it.
	/// </summary>
	private int _curMallItemID = 0;
	
	static public MallLogic Instance()
	{
		if(_mallLogic == null)
		{
			_mallLogic = new MallLogic();
		}
		return _mallLogic;
	}

	public override void Init()
	{
		base.Init();
		_roleDataMgr = RoleDataManager.Instance ();
	}


	/// <summary>
	/// conditionType 1 means coins and 2 means gems, and conditionValue is the full price being
	/// paid, not the shortfall. Coins choose between two top-up items by the Money1 threshold. Gems
	/// step through SMoney1 to SMoney3 in rising order: a value above SMoney1 but at most SMoney2
	/// selects SMoneyItemID2. Any other type leaves itemID at 0.
	/// </summary>
	public void NoticeUnconsume(int conditionType,int conditionValue,NoticeUnconsumeContinueOp continueOp = null)
	{
		GlobalValueData globalVal = GlobalValueData.Instance();
		int itemID = 0;

		if(conditionType == 1)
		{
			if(conditionValue <= globalVal.Money1)
			{
				itemID = globalVal.MoneyItemID1;
			}
			else
			{
				itemID = globalVal.MoneyItemID2;
			}
		}
		else if(conditionType == 2)
		{
			if(conditionValue <= globalVal.SMoney1)
			{
				itemID = globalVal.SMoneyItemID1;
			}
			else if(conditionValue <= globalVal.SMoney2)
			{
				itemID = globalVal.SMoneyItemID2;
			}
			else if(conditionValue <= globalVal.SMoney3)
			{
				itemID = globalVal.SMoneyItemID3;
			}
			else
			{
				itemID = globalVal.SMoneyItemID4;
			}
		}

		// Hides the pet model while the purchase prompt or shop is up.
		PetLogic.Instance().ChangeCurDialogPetMode(false);

		// Set before any purchase starts. The coin or gem grant of this item, or a later
		// NoticeBuySuccess, runs this once, and a cancel or a missing template drops it.
		_unconsumeContinueOp = continueOp;
		_unconsumeItemID = itemID;

		if(!SpecialOp.Instance().UseAlterBuy())
		{
			ItemTemplate template = ItemData.Instance ().GetTemplate (itemID);

			if(template == null)
			{
				_unconsumeContinueOp = null;
				return;
			}

			double price = 0;

			// For RMBCost2 items the shown price is Price scaled by 0.1, so a Price of 60 shows as
			// 6, the same value NoticeBuySuccess reports.
			if(template.IsRMBCost2())
			{
				price = template.Price * 0.1;
			}
			else
			{
				price = template.Price;
			}

			string[] param = { price.ToString() , template.Introduction };
			string format = FormatString.Instance().Format(GlobalStringData.Instance().NoticeBuyItem, param);
			_curMallItemID = itemID;
			SystemNoticeManager.Instance().ShowNotice(format,OnNoticeOKBtn,1);
		}
		//如果该版本需支持简易购买界面，就不弹出系统商店一般的系统确认弹框。
		else
		{
			this.OnMallItemBuyClick(itemID);
		}
	}

	private void OnNoticeOKBtn(bool confirm)
	{
		// The pending item is taken and cleared before buying, so the next notice starts from
		// zero.
		int itemID = _curMallItemID;
		_curMallItemID = 0;

		if(confirm)
		{
			this.OnMallItemBuyClick(itemID);
		}
		else
		{
			// Cancelling drops the continuation so a later unrelated purchase cannot run it.
			_unconsumeContinueOp = null;
		}
	}

	/// <summary>
	/// Runs the stored continuation at most once.
	/// </summary>
	void DoContinueOp()
	{
		if(_unconsumeContinueOp == null)
		{
			return;
		}

		DebugManager.Instance().Log("DoContinueOp()");

		NoticeUnconsumeContinueOp continueOp = _unconsumeContinueOp;
		// The field is cleared before the call, so a continuation that starts another
		// NoticeUnconsume keeps the new op it sets.
		_unconsumeContinueOp = null;
		continueOp();
	}

	/// <summary>
	/// On back, reopens the shop at page index 1 and keeps the pet model hidden; otherwise shows
	/// the pet model again.
	/// </summary>
	void NoticeAlterBuyDialogClose(bool isBack)
	{
		if(isBack)
		{
			MallLogic.Instance().ShowMallDialog(1);
			PetLogic.Instance().ChangeCurDialogPetMode(false);
		}
		else
		{
			PetLogic.Instance().ChangeCurDialogPetMode(true);
		}
	}

	/// <summary>
	/// Completion path for real-money purchases: it grants and refreshes, and reports the paid
	/// amount (scaled by 0.1 for RMBCost2). It then runs any pending continuation whichever item
	/// was bought.
	/// </summary>
	public void NoticeBuySuccess(int itemID , int payType)
	{
		OnMallItemBuySuccess(itemID);

		ItemTemplate template = ItemData.Instance().GetTemplate(itemID);

		if(template.IsRMBCost())
		{
			Umeng.GA.Pay(template.Price, (Umeng.GA.PaySource)payType, "item" + itemID, 1, template.Price);
		}
		else if(template.IsRMBCost2())
		{
			Umeng.GA.Pay(template.Price * 0.1, (Umeng.GA.PaySource)payType, "item" + itemID, 1, template.Price * 0.1);
		}

		DoContinueOp();
	}

	/// <summary>
	/// Only starts the store purchase; the grant arrives later through NoticeBuySuccess.
	/// </summary>
	public void SentRMBConsume(int itemID)
	{
		IAPLogic.Buy(itemID.ToString());
	}

	/// <summary>
	/// Returns true when coins or gems were deducted, or when the template matches none of the cost
	/// kinds. On a shortfall it opens the top-up prompt and returns false: 80 coins against a price
	/// of 100 calls NoticeUnconsume(1, 100) and leaves the balance alone. Real-money items also
	/// return false, because their grant comes from NoticeBuySuccess.
	/// </summary>
	private bool ItemConsumeCheck(ItemTemplate template)
	{
		if(template.IsMoneyCost())
		{

			int consumer_money = _roleDataMgr.GetMoney ();

			if(consumer_money < template.Price)
			{
				NoticeUnconsume(1,template.Price);
				DebugManager.Instance().Log("购买商品"+template.ItemTypeID+"失败，金币不足!");
				return false;
			}
			else
			{
				_roleDataMgr.UpdateMoney(consumer_money - template.Price);
				Umeng.GA.Buy("item" + template.ItemTypeID.ToString(), 1, template.Price);
			}
		}
		else if(template.IsSmoneyCost())
		{
			int consumer_smoney = _roleDataMgr.GetSmoney ();
			
			if(consumer_smoney < template.Price)
			{
				NoticeUnconsume(2,template.Price);
				DebugManager.Instance().Log("购买商品"+template.ItemTypeID+"失败，金币不足!");
				return false;
			}
			else
			{
				_roleDataMgr.UpdateSmoney(consumer_smoney - template.Price);
				Umeng.GA.Buy("item" + template.ItemTypeID.ToString(), 1, template.Price);
			}
		}
		else if(template.IsRMBCost() || template.IsRMBCost2())
		{
			SentRMBConsume(template.ItemTypeID);
			return false;
		}

		return true;
	}

	/// <summary>
	/// Reloads the current page's items and redraws them only when the shop is open, then refreshes
	/// money and pet food shown in other dialogs.
	/// </summary>
	private void OnMallItemBuySuccess(int itemID)
	{
		ItemAddToRole(itemID);

		List<ItemTemplate> _mallItemArray = new List<ItemTemplate>();
		ItemData.Instance().GetMallItem(ref _mallItemArray, _curPager + 1);

		if(_mallDialog != null && _mallDialog.gameObject.activeSelf)
		{
			_mallDialog.InitCurPageInfo(_mallItemArray, true);
		}
		BenefitWheelLogic.Instance().UpdateMoneyInfo ();

		PlayerSelectLogic.Instance().UpdateMoneyInfo();

		PetLogic.Instance().UpdatePetFoodInfo();
	}


	/// <summary>
	/// Applies one unit of the item by its kind. Items raise their count by one, and coin and gem
	/// packs add EffeceValue. Gifts, role unlocks and star-ups go to their managers, and VIP
	/// unlocks VIPRoleID and marks VIP. The novice-gift check runs after any branch, so either
	/// novice gift id sets the flag.
	/// </summary>
	public void ItemAddToRole(int itemID)
	{
		ItemTemplate itemTemplate = ItemData.Instance().GetTemplate(itemID);

		if(itemTemplate.IsItem())
		{
			int totalCount = _roleDataMgr.GetItemCount(itemID);
			totalCount++;
			_roleDataMgr.UpdateItem (itemID, totalCount);

			ItemTemplate template = ItemData.Instance().GetTemplate(itemID);

			SystemNoticeManager.Instance().ShowSystemInfo(GlobalStringData.Instance().NoticeGetItem + template.Name + "X" + 1);
		}
		else if(itemTemplate.IsMoney())
		{
			int totalCount = _roleDataMgr.GetMoney();
			totalCount += itemTemplate.EffeceValue;

			_roleDataMgr.UpdateMoney(totalCount);

			SystemNoticeManager.Instance().ShowSystemInfo(GlobalStringData.Instance().NoticeGetMoney + itemTemplate.EffeceValue);
		}
		else if(itemTemplate.IsSmoney())
		{
			int totalCount = _roleDataMgr.GetSmoney();
			totalCount += itemTemplate.EffeceValue;

			_roleDataMgr.UpdateSmoney(totalCount);

			SystemNoticeManager.Instance().ShowSystemInfo(GlobalStringData.Instance().NoticeGetDiamond + itemTemplate.EffeceValue);
		}
		else if(itemTemplate.IsGift())
		{
			AchievementManager.Instance().GetGiftItem(itemTemplate.EffeceValue, 0);
		}
		else if(itemTemplate.IsRoleUnlock())
		{
			PlayerSelectLogic.Instance().RoleUnlockSuccess(itemTemplate.EffeceValue);
		}
		else if(itemTemplate.IsRoleLevelUp())
		{
			PlayerSelectLogic.Instance().RoleStarLevelUpSuccess(false);
		}
		else if(itemTemplate.IsRoleLevelMax())
		{
			PlayerSelectLogic.Instance().RoleStarLevelUpSuccess(true);
		}

		else if(itemTemplate.IsVIP())
		{
			PlayerSelectLogic.Instance().RoleUnlockSuccess(GlobalValueData.Instance().VIPRoleID);
			LoginLogic.Instance().BuyVIPSuccess();
		}
		else if(itemTemplate.IsUnlockAllRole())
		{
			// Unlocks role ids 1 to 8, skipping VIPRoleID, which the VIP branch unlocks.
			for(int i = 1; i <= 8; i ++)
			{
				if(i != GlobalValueData.Instance().VIPRoleID)
					PlayerSelectLogic.Instance().RoleUnlockSuccess(i);
			}
			
			LoginLogic.Instance().RefreshUI();
			PlayerSelectLogic.Instance().RefreshUI();
		}
		else if(itemTemplate.IsUnlockAllPet())
		{
			// Pet ids 1 to 8; PetBuySuccess returns early for pets already owned.
			for(int i = 1; i <= 8; i++)
			{
				PetLogic.Instance().PetBuySuccess(i);
			}
			
			LoginLogic.Instance().RefreshUI();
			PlayerSelectLogic.Instance().RefreshUI();
		}

		if(itemTemplate.ItemTypeID == GlobalValueData.Instance().NoviceGiftItemID || itemTemplate.ItemTypeID ==  GlobalValueData.Instance().NoviceGiftItemIDR18)
		{
			RoleDataManager.Instance().UpdateHasNoviceGift(true);
			LoginLogic.Instance().RefreshUI();
		}
		
	}
	
	public void OnMallItemBuyClick(int itemID)
	{
		DebugManager.Instance().Log("购买商品"+itemID);
		ItemTemplate itemTemplate = ItemData.Instance().GetTemplate(itemID);
		
		// Stops on a shortfall and for real-money items, whose grant comes later.
		if(!ItemConsumeCheck(itemTemplate))
			return;

		OnMallItemBuySuccess(itemID);
		// A continuation tied to a coin- or gem-priced top-up item runs here; real-money top-ups
		// reach it through NoticeBuySuccess.
		if(itemID == _unconsumeItemID)
			DoContinueOp();
	}
	
	
	public void ShowMallDialog(int pager = 0)
	{
		AudioManager.instance.PlayDialogAudio(GameDef.DIALOG_COMMON_COOLBUTTON_ON);
		// On first show both bundles are loaded and the dialog is built once progress reaches 1.
		// If the bundle is missing, _mallDialog stays null and the next call loads again.
		if(_mallDialog == null)
		{
			_curPager = pager;
			

			_bundlePath = "media/UI/MallDialog.dat";

			List<string> assets = new List<string>();
			assets.Add("media/UI/MallItem.dat");
			assets.Add(_bundlePath);

			AssetLoadManager.Instance().LoadAssets(ref assets, delegate(float progress) 
			{
				if(progress >= 1)
				{
					AssetBundle mallBundle = AssetBundleManager.Instance().GetAssetBundle(_bundlePath);
					if (mallBundle != null)
					{
						GameObject dialog = GUIManager.Instance().AddDialogToUI (mallBundle, true);
						_mallDialog = dialog.AddComponent<UIMallDialog>();
						//为了播放动画，拆分初始化为2个阶段
						LogicHelper.Instance().StartCoroutine( this.__CoroutineInitPages(_curPager) );
					}
				}
			});
		}
		else
		{
			_mallDialog.gameObject.SetActive(true);

			// The same page as last time only reloads its item list; a different page goes through
			// the dialog's InitInfo.
			if(_curPager == pager)
			{
				OnTypeSelect(pager);
			}
			else
			{
				_mallDialog.InitInfo(pager);
			}
		}
	}

	public bool IsMallDialogShow()
	{
		if(_mallDialog != null && _mallDialog.gameObject.activeSelf)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Resumes play and shows the pet model again unless the star-up dialog is open.
	/// </summary>
	public void onMallDialogClose()
	{
		PlayLogic.Instance().MallBackToPlaying();

		if(!PlayerSelectLogic.Instance().IsStarUpDialogShow())
		{
			PetLogic.Instance().ChangeCurDialogPetMode(true);
		}
	}

	/// <summary>
	/// Started from the load callback after _mallDialog is assigned, so it is set when the
	/// coroutine resumes.
	/// </summary>
	IEnumerator __CoroutineInitPages(int pager){

		//新手导引加载重叠了，延时1帧解决
		yield return new WaitForEndOfFrame();
		_mallDialog.InitInfo(pager);

	}
	

	
	//分页显示玩家商店项目
	public void OnTypeSelect(int selectTypeIndex)
	{
		// selectTypeIndex 0 asks ItemData for page 1; needs _mallDialog to exist, and _curPager is
		// updated after the redraw.
		List<ItemTemplate> _curMallItem = new List<ItemTemplate>();
		
		ItemData.Instance().GetMallItem(ref _curMallItem, selectTypeIndex + 1);
		
		_mallDialog.InitCurPageInfo(_curMallItem, true);
		_curPager = selectTypeIndex;
	}
	
	
	

}
