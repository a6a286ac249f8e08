/*
 * Base for purchase back ends, whose default methods do nothing except Exit, which asks the player
 * to confirm before quitting. Subclasses call NotifyBuySucceed and NotifyBuyFailed; success passes
 * a numeric product id on to MallLogic, while failure shows a tip notice.
 */
using UnityEngine;

/*
 * Implementations shold call NotifyBuySucceed(...) and NotifyBuyFailed(...) when buy finished.
 * Add new implementation class which inherite IAP_Base.
 */

public class IAP_Base
{
	public IAP_Base()
	{
	}
	
	public virtual void Init()
	{
	}
	
	public virtual void Buy(string productId)
	{
	}
	
	public virtual void Exit()
	{
		ConfirmExit();
	}
	
	public virtual void ViewMoreGames()
	{
	}
	
	protected void NotifyBuySucceed(string productidentifier, int type)
	{
		DebugManager.Instance().Log("IAP_Base.NotifyBuySucceed(" + productidentifier + ", type:" + type + ")");
		if(null == productidentifier)
		{
			return;
		}
		DebugManager.Instance().Log("IAP_Base.NotifyBuySucceed(" + productidentifier + ")");
		int productId = 0;
		// A product id that is not a whole number, such as "abc", is logged and then dropped
		// without telling MallLogic.
		if(!int.TryParse(productidentifier, out productId))
		{
			return;
		}
		MallLogic.Instance().NoticeBuySuccess(productId, type);
	}
	protected void NotifyBuyFailed(string productId, string tip)
	{
		DebugManager.Instance().Log("IAP_Base.NotifyBuyFailed(" + productId + ", " + tip + ")");
		// The product id and tip are only logged; the player always sees the same fixed failure
		// message.
		SystemNoticeManager.Instance().ShowNotice(GlobalStringData.Instance().ConfirmMessage_BuyFaild, null, SystemNoticeManager.SYSNOTICE_TYPE.TIP);
	}
	
	public static void ConfirmExit()
	{
		SystemNoticeManager.Instance().ShowNotice(GlobalStringData.Instance().confirmexit, new SystemNoticeManager.BuyConfirmFun(OnConfirmExit), SystemNoticeManager.SYSNOTICE_TYPE.OKCANCEL);
	}
	
	private static void OnConfirmExit(bool confirmOk)
	{
		if (confirmOk)
		{
			Application.Quit();
		}
	}
}
