/// <summary>
/// IAP
/// </summary>
public class IAPLogic{

    private static IAP_Base m_pIAP;

    public IAPLogic()
    {
    }
	
	//After boot.
	public static void Init()
    {
#if UNITY_ANDROID
        m_pIAP = new IAP_AndroidKit();
#else
		if(CommonLogic.IsSettingForCommonServer()){
			m_pIAP = new IAP_Test();
		}
		else{
			m_pIAP = new IAP_StoreKit();
		}
#endif

        m_pIAP.Init();
    }


    //Buy material
    public static void Buy(string type)
    {
        m_pIAP.Buy(type);
	}
	
	//UM Quit
	public static void Exit(){
		if(m_pIAP != null){
			m_pIAP.Exit();
		}
	}
	
	public static void ViewMoreGames()
	{
		if(m_pIAP != null){
			m_pIAP.ViewMoreGames();
		}
	}
}
