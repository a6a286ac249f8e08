/*
 * Drives the pet dialog: showing a pet, loading its 3D model, switching between pets, and feeding,
 * buying, hatching, calling or hiding the selected one. The per-pet actions share _curPetIndex,
 * which indexes both PetData.PetIDList and the role's pet instances, and most of them redraw
 * through ShowPetInfo. One model object lives in _objPetPrefab and is replaced on each load, and
 * _isNetworking blocks pet switching while a model bundle loads. Costs go through
 * IsConsumeSuccess, which deducts currency or items and sends shortfalls to MallLogic's top-up
 * prompt or shop.
 */
using System;
using System.Collections.Generic;
using VFS;
using UnityEngine;
using Umeng;

public class PetLogic : LogicBase 
{

	UIPetDialog _petDialog = null;
	string _bundlePath;
	string _petModelBundlePath;
	Vector3 _curModelPosition;
	int _curPetIndex;
	GameObject _objPetPrefab = null;

	static private PetLogic _petLogic = null; 
	/// <summary>
	/// True from the start of a model load until its callback has placed the model.
	/// </summary>
	bool _isNetworking = false;
	/// <summary>
	/// Cleared before the unlock check, so the unlock-all offer shows at most once per instance,
	/// even when declined.
	/// </summary>
	private bool _first = true;

	public bool IsConditionFinish(int conditionType, int conditionValue)
	{
		return true;
	}

	/// <summary>
	/// Hides rather than destroys the dialog, so the next ShowPetDialog reuses it.
	/// </summary>
	override public void Clear()
	{
		base.Clear();
		if(_petDialog != null)
		{
			_petDialog.gameObject.SetActive(false);
		}
	}

	static public PetLogic Instance()
	{
		if(_petLogic == null)
		{
			_petLogic = new PetLogic();
		}
		return _petLogic;
	}

	/// <summary>
	/// While not all pets are unlocked, the first click shows the unlock-all offer instead of the
	/// dialog; OnNoticeOKBtn then buys or opens the dialog.
	/// </summary>
	public void onShowPetDialogClick()
	{
		if(_first)
		{
			_first = false;

			if(!RoleDataManager.Instance().IsUnlockAllPet())
			{
				SystemNoticeManager.Instance().ShowNotice2(GlobalStringData.Instance().PetGemPrice, GlobalStringData.Instance().BuyPetNotice, new SystemNoticeManager.BuyConfirmFun(OnNoticeOKBtn), GlobalStringData.Instance().CancelBuyPetNotice);
				return;
			}
		}
		ShowPetDialog();
	}

	void OnNoticeOKBtn(bool confirm)
	{
		if(confirm)
		{
			OnUnLockAllPetClick();
		}
		else
		{
			ShowPetDialog();
		}
	}

	public void ShowPetDialog()
	{
		AudioManager.instance.PlayDialogAudio(GameDef.DIALOG_COMMON_COOLBUTTON_ON);
		int curPetID = RoleDataManager.Instance().GetCurPetID();

		// A current pet id of 0 means no pet is called, so the view starts at the first pet;
		// otherwise it starts at the called pet's list position.
		_curPetIndex = curPetID == 0 ? 0 : GetPetIndexByID(curPetID);

		// On first show the dialog bundle is loaded and the dialog built in the load callback, so
		// ShowPetInfo runs only once _petDialog exists.
		if(_petDialog == null)
		{
			_bundlePath = "media/UI/PetDialog.dat";
			
			List<string> assets = new List<string>();
			assets.Add(_bundlePath);
			
			AssetLoadManager.Instance().LoadAssets(ref assets, delegate(float progress) 
			{
				if(progress >= 1)
				{
					AssetBundle Bundle = AssetBundleManager.Instance().GetAssetBundle(_bundlePath);
					if (Bundle != null)
					{
						GameObject dialog = GUIManager.Instance().AddDialogToUI (Bundle, true);
						_petDialog = dialog.AddComponent<UIPetDialog>();
						ShowPetInfo(_curPetIndex);

					}
				}
			});
		}
		else
		{
			_petDialog.gameObject.SetActive(true);
			ShowPetInfo(_curPetIndex);
		}
	}

	/// <summary>
	/// Linear search; -1 when the id is not in PetIDList.
	/// </summary>
	public int GetPetIndexByID(int petID)
	{
		List<int> petIDs = PetData.Instance().PetIDList;

		for(int i = 0 ; i < petIDs.Count ; i ++)
		{
			if(petID == petIDs[i])
				return i;
		}
		return -1;
	}

	public void ShowPetModel(string resourceName, Vector3 position)
	{
		_petModelBundlePath = resourceName;
		
		List<string> assets = new List<string>();
		
		_curModelPosition = position;
		Debug.Log(position.x + " " + position.y + " " + position.z);
		assets.Add(_petModelBundlePath);
		
		_isNetworking = true;
		AssetLoadManager.Instance().LoadAssets(ref assets, delegate(float progress) 
		{
			if(progress >= 1)
			{
				AssetBundle petBundle = AssetBundleManager.Instance().GetAssetBundle(_petModelBundlePath);
				// A load started earlier can finish after ShowPetInfo cleared the model, so any
				// previous object is destroyed here too to keep a single model.
				if(_objPetPrefab != null)
					UnityEngine.Object.Destroy(_objPetPrefab);
				_objPetPrefab = UnityEngine.Object.Instantiate(petBundle.mainAsset) as GameObject;
				_objPetPrefab.SetActive(true);
				GlobalValueData values = GlobalValueData.Instance();
				Vector3 scale = new Vector3(values.PetModelScale, values.PetModelScale, values.PetModelScale);
				// Puts the model on layer 10, scales it uniformly by PetModelScale, and switches
				// off its particle systems, inactive children included.
				LogicHelper.Instance().SetToLayer(_objPetPrefab.transform, 10);
				
				_objPetPrefab.transform.localPosition = _curModelPosition;
				_objPetPrefab.transform.localScale = scale;
				
				var particles = _objPetPrefab.GetComponentsInChildren<ParticleSystem>(true);
				for(int i=0;i<particles.Length;++i)
				{
					particles[i].gameObject.SetActive(false);
				}
				
				LogicHelper.Instance().AddSZUIRenderQueue(_objPetPrefab.transform);
				_isNetworking = false;
			}
		});
	}
	
	
	/// <summary>
	/// Redraws the dialog for one pet. It drops the current model, ends a finished hatch and fills
	/// the dialog, and it loads a model only for owned pets (GetStatus). A missing instance logs
	/// and leaves the dialog's content unchanged.
	/// </summary>
	void ShowPetInfo(int curPetIndex)
	{
		if(_objPetPrefab != null)
		{
			UnityEngine.Object.Destroy(_objPetPrefab);
			_objPetPrefab = null;
		}

		PetInstData petInst = RoleDataManager.Instance().GetPetInst(curPetIndex);
		
		if(petInst == null)
		{
			DebugManager.Instance().Log("PetLogic.ShowPetInfo()找不到对应的宠物实例" + curPetIndex);
			return;
		}

		// A hatch that ran out while the dialog was closed or another pet was shown ends here.
		if(petInst.HatchOverCheck())
			RoleDataManager.Instance().SavePetInst();
		
		_petDialog.InitInfo(petInst); 
		
		if(!petInst.GetStatus)
		{
			return;
		}

		GlobalValueData values = GlobalValueData.Instance();

		ShowPetModel(petInst.GetTemplate().ResourceName, new Vector3(values.PetModelPosX, values.PetModelPosY, values.PetModelPosZ));
	}
	
	public void ChangePetSelect(bool isLeft)
	{
		if(_isNetworking) return;

		List<int> petIDs = PetData.Instance().PetIDList;
		if(petIDs.Count <= 1)
		{
			return;
		}
		// Wraps both ways. With 5 pets, index 0 moving left gives (0+5-1)%5 = 4 and index 4 moving
		// right gives (4+5+1)%5 = 0. Adding Count keeps the left operand non-negative, so % never
		// yields -1.
		_curPetIndex = (_curPetIndex + petIDs.Count + (isLeft ? -1 : 1)) % petIDs.Count;
		ShowPetInfo(_curPetIndex);
	}

	/// <summary>
	/// The default argument hides the model; the model is only toggled, never destroyed here.
	/// </summary>
	public void ChangeCurDialogPetMode(bool isShow = false)
	{
		if(_objPetPrefab != null)
		{
			_objPetPrefab.SetActive(isShow);
		}
	}

	public void NoticeHatched()
	{
		PetInstData petInst = RoleDataManager.Instance().GetPetInst(_curPetIndex);
		if(petInst.HatchOverCheck())
		{
			RoleDataManager.Instance().SavePetInst();
		}
		ShowPetInfo(_curPetIndex);
	}

	public bool IsCalledPet(int petID)
	{
		return RoleDataManager.Instance().GetCurPetID() == petID;
	}

	/// <summary>
	/// Rejects pets that are not summonable. It clears the old follower before storing the new id
	/// and spawning the new one.
	/// </summary>
	public void CallPet()
	{
		PetInstData petInst = RoleDataManager.Instance().GetPetInst(_curPetIndex);
		PetTemplate petTemplate = petInst.GetTemplate();

		if(!petTemplate.IsSummonable())
		{
			DebugManager.Instance().Log("该宠物不能携带");
			return;
		}
		
		PlayerController.Instance().ClearPet();
		RoleDataManager.Instance().UpdataCurPetID(petInst.PetTemplateID);		
		
		_petDialog.UpdatePetCallStatus();
		
		PlayerController.Instance().InitPet(petInst.GetTemplate().ResourceName,false);
		AudioManager.instance.PlayAudio(GameDef.CALLPET_AUDIO,false);
	}

	public void HidePet()
	{
		
		PlayerController.Instance().ClearPet();
		// Stored id 0 means no pet is called, which ShowPetDialog reads back.
		RoleDataManager.Instance().UpdataCurPetID(0);
		
		_petDialog.UpdatePetCallStatus();
	}


	public void FeedPet()
	{
		PetInstData petInst = RoleDataManager.Instance().GetPetInst(_curPetIndex);
		PetTemplate petTemplate = petInst.GetTemplate();
		
		// Costs one unit of the pet's first requirement.
		if(!IsConsumeSuccess(petTemplate.RequireType1, petTemplate.RequireID1, 1))
		{
			DebugManager.Instance().Log("宠物用品不足，无法喂养");
			return;
		}
		
		// When AddExp(1) returns true the whole view is rebuilt; otherwise only the exp and
		// consume labels refresh. Either way the instance is saved after a successful charge.
		if(petInst.AddExp(1))
		{
			ShowPetInfo(_curPetIndex);
		}
		else
		{
			_petDialog.UpdatePetExp();
			_petDialog.UpdatePetConsumeInfo();
		}
		
		RoleDataManager.Instance().SavePetInst();
	}

	public void BuyPet()
	{
		PetInstData petInst = RoleDataManager.Instance().GetPetInst(_curPetIndex);
		PetTemplate petTemplate = petInst.GetTemplate();
		
		if(petInst.GetStatus)
		{
			DebugManager.Instance().Log("已购买该宠物");
			return;
		}

		// The purchase itself runs in BuyPetAction once popup 1 calls back.
		SpecialOp.Instance().PopupSingle(1, BuyPetAction);
	}

	void BuyPetAction()
	{
		PetInstData petInst = RoleDataManager.Instance().GetPetInst(_curPetIndex);
		PetTemplate petTemplate = petInst.GetTemplate();

		// Ownership is checked again because the popup callback runs later.
		if(petInst.GetStatus)
		{
			return;
		}

		// Passes the pet id so the charge is reported to analytics.
		if(!IsConsumeSuccess(petTemplate.RequireType1, petTemplate.RequireID1, petTemplate.RequireCount1, petInst.PetTemplateID))
		{
			return;
		}

		PetBuySuccess(petInst.PetTemplateID);
		PlayerSelectLogic.Instance().UpdateMoneyInfo();
	}

	public void OnUnLockAllPetClick()
	{
		if(!RoleDataManager.Instance().IsUnlockAllPet())
		{
			// Buys BuyPetItemID through the shop; ItemAddToRole then calls PetBuySuccess for pet
			// ids 1 to 8.
			MallLogic.Instance().OnMallItemBuyClick(GlobalValueData.Instance().BuyPetItemID);
		}
	}

	/// <summary>
	/// Marks one pet owned and saves. Owned pets return before the achievement notice, so repeated
	/// calls such as unlock-all do not notify twice.
	/// </summary>
	public void PetBuySuccess(int petID)
	{
		int petIndex = GetPetIndexByID(petID);

		PetInstData petInst = RoleDataManager.Instance().GetPetInst(petIndex);
		
		if(petInst.GetStatus)
		{
			return;
		}

		petInst.GetStatus = true;
		RoleDataManager.Instance().SavePetInst();
		
		AchievementManager.Instance().NotifyAchievementChange(3);
		
		if(_petDialog != null && _petDialog.gameObject.activeSelf)
		{
			ShowPetInfo(_curPetIndex);
		}
	}

	//消费道具判定和消费处理
	public bool IsConsumeSuccess(int consumeType, int ItemID, int consumeCount, int petID = 0)
	{
		int consumer = 0;
		
		switch(consumeType)
		{
		case 1:
		{
				
			consumer = RoleDataManager.Instance().GetMoney();
			if(consumer < consumeCount)
			{
				MallLogic.Instance().NoticeUnconsume(1,consumeCount,null);
				return false;
			}
			else
			{
				RoleDataManager.Instance().UpdateMoney(consumer - consumeCount);
				if(petID>0)
				{
					Umeng.GA.Buy("pet" + petID, 1, consumeCount);
				}
			}
		}
			break;
		case 2:
		{
				
			consumer = RoleDataManager.Instance().GetSmoney();
			if(consumer < consumeCount)
			{
				MallLogic.Instance().NoticeUnconsume(2,consumeCount,null);
				return false;
			}
			else
			{
				RoleDataManager.Instance().UpdateSmoney(consumer - consumeCount);
				if(petID>0)
				{
					Umeng.GA.Buy("pet" + petID, 1, consumeCount);
				}
			}
		}
			break;
		case 3:
			return false;
		case 4:
		{
			ItemTemplate template = ItemData.Instance().GetTemplate (ItemID);
			
			//该道具是特效
			if(template.IsSpecialEffect())
			{
				// Special-effect items are bought from the shop instead of taken from the
				// inventory, and this call still returns false.
				MallLogic.Instance().OnMallItemBuyClick(ItemID);
				return false;
			}
			
			consumer = RoleDataManager.Instance().GetItemCount (ItemID);

			if(consumer < consumeCount)
			{
				// Too few items hides the model and opens the shop at page index 2.
				ChangeCurDialogPetMode (false);
				MallLogic.Instance().ShowMallDialog (2);
				return false;
			}
			else
			{
				RoleDataManager.Instance().UpdateItem (ItemID, consumer - consumeCount);
				Umeng.GA.Use("item" + ItemID, consumeCount, template.Price);
			}
		}
			break;
		default:
			return false;
		} 

		return true;
	}

	public void HatchPet()
	{
		
		PetInstData petInst = RoleDataManager.Instance().GetPetInst(_curPetIndex);
		PetTemplate petTemplate = petInst.GetTemplate();
		
		// Sets the end time in UTC ticks: a RequireTime of 300 s gives now + 300 × 10,000,000
		// ticks.
		petInst.HatchTicks = DateTime.UtcNow.Ticks + petTemplate.RequireTime * TimeSpan.TicksPerSecond;
		
		RoleDataManager.Instance().SavePetInst();
		
		ShowPetInfo(_curPetIndex);
	}

	public void HatchPetFast()
	{
		PetInstData petInst = RoleDataManager.Instance().GetPetInst(_curPetIndex);
		// Remaining seconds are clamped at zero and priced per minute, rounded up. 90 s at a
		// CostForMinute of 2 costs ceil(90 × 2 / 60) = 3 gems, and an ended hatch costs 0.
		float lastSeconds = Math.Max(0, petInst.GetCurLastSeconds());
		int consumerCount = (int)Math.Ceiling(lastSeconds * GlobalValueData.Instance().CostForMinute/60);//向上进位取整
		
		// The gem balance is read here and the cost deducted from this same value only after the
		// hatch is saved and redrawn.
		int consumer = RoleDataManager.Instance().GetSmoney();
		if(consumerCount > consumer)
		{
			DebugManager.Instance().Log("钻石不足，无法快速孵化！");
			MallLogic.Instance().NoticeUnconsume(2,consumerCount,null);
			return;
		}
		else
		{
			DebugManager.Instance().Log("你消费了" + consumerCount + "钻石用于清CD");
			Umeng.GA.Buy("CD", 1, consumerCount);
		}
		
		petInst.FastHatch();
		RoleDataManager.Instance().SavePetInst();
		
		ShowPetInfo(_curPetIndex);
		
		RoleDataManager.Instance().UpdateSmoney (consumer - consumerCount);

		PlayerSelectLogic.Instance().UpdateMoneyInfo();
	}

	public void UpdatePetFoodInfo()
	{
		// Refreshes only a visible dialog.
		if(_petDialog != null && _petDialog.gameObject.activeSelf)
		{
			_petDialog.UpdatePetConsumeInfo();
		}
	}



	public void onPetDialogClose()
	{
		// Destroys the model on close; the dialog object itself is kept for reuse.
		if(_objPetPrefab != null)
		{
			GameObject.Destroy(_objPetPrefab);
			_objPetPrefab = null;
		}
	}

}
