/*
 * Simulates purchases: Buy remembers the type and shows a confirmation notice, and confirming
 * reports success for that type, passing 3. A second Buy before confirmation overwrites the
 * remembered type.
 */
using System;
using UnityEngine;

public class IAP_Test : IAP_Base {

	private String tmpCurType;

	public IAP_Test(){
	}
	
	public override void Init(){
		DebugManager.Instance().Log("IAP_Test.Init()");
	}
	
	public override void Buy(String type){
		DebugManager.Instance().Log("IAP_Test.buy(" + type + ")");
		tmpCurType = type;
        SystemNoticeManager.Instance().ShowNotice(GlobalStringData.Instance().NotUnlockDemoPrompt + " (" + type + ")", BuyTestConfirmFun);
	}

	private void BuyTestConfirmFun(bool confirm){
		if(confirm){
			NotifyBuySucceed(tmpCurType, 3);
			tmpCurType = null;
		}
		if(!MallLogic.Instance().IsMallDialogShow() && !PlayerSelectLogic.Instance().IsStarUpDialogShow()){
			PetLogic.Instance().ChangeCurDialogPetMode(true);
		}
	}
}
