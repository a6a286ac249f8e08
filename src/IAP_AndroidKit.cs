/*
 * Implements the purchase interface on top of EasyAndroidKit. Init subscribes to payment results
 * and mutes audio when the platform reports music off. Buy allows one pending purchase at a time,
 * and the result handler frees that slot and reports success or failure through the base class.
 * Off Android, exit falls back to the base confirmation dialog.
 */
using UnityEngine;

public class IAP_AndroidKit : IAP_Base
{
	/// <summary>
	/// Empty means no purchase is pending; Buy fills it and the result handler empties it.
	/// </summary>
	private string productIdentifier = string.Empty;
	
	public override void Init() 
	{ 
		DebugManager.Instance().Log("IAP_AndroidKit.Init()");
		// Subscribes to a static event, so every call adds another handler that runs for each
		// later result.
		addListeners();
		bool mute = !EasyAndroidKit.GetMusicEnabled();
		AudioManager.instance.SetBGMMute(mute);
		AudioManager.instance.SetEffectMute(mute);
	}
	
	public override void Exit()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			EasyAndroidKit.DoExit();
		}
		else
		{
			IAP_Base.ConfirmExit();
		}
	}
	
	public override void ViewMoreGames()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			EasyAndroidKit.DoViewMoreGames();
		}
		else
		{
			base.ViewMoreGames();
		}
	}
	
	private void addListeners()
	{
		EasyAndroidKit.onPayResultEvent += eas_onPayResultEvent;
	}
	
	public override void Buy(string productId)
	{
		if(this.productIdentifier.Length != 0)
		{
			DebugManager.Instance().Log("Error: IAP_AndroidKit.buy: repeat operation!");
            return;	
		}
		
		this.productIdentifier = productId;
		
		DebugManager.Instance().Log("IAP_AndroidKit.buy(" + productId + ")");
		
		EasyAndroidKit.Pay(this.productIdentifier);
	}
	
	private void eas_onPayResultEvent(string result)
	{
		DebugManager.Instance().Log("购买" + this.productIdentifier + " 结果:" + result);
		string pd = this.productIdentifier;
		// Cleared before parsing, so a reply that fails to parse still frees the slot for the next
		// Buy.
		this.productIdentifier = string.Empty;
		
		SFJSONObject resultObj = new SFJSONObject(result);
		string resultCode = (string)resultObj.get("result");
		string customParams = (string)resultObj.get("customParams"); //调用pay方法传入的自定义参数.

		//回复码为0或者1则表示有确定的支付结果，否则表示支付结果未知。
		if (PayResultCode.SUCCESS == resultCode)
		{
			//支付成功
			NotifyBuySucceed(pd, 5);
		}
		else if (PayResultCode.FAIL == resultCode)
		{
			NotifyBuyFailed(pd, "支付失败");
		}
		else if (PayResultCode.USER_CANCEL == resultCode)
		{
		}
		else//未知
		{
			NotifyBuyFailed(pd, "未知支付错误");
		}
	}
	
	public string GetProductIdentifier()
	{
		return this.productIdentifier;
	}
}
