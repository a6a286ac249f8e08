/*
 * A scene singleton builds the settings, game info and exchange code dialogs lazily from asset
 * bundles and redeems eight character exchange codes. The first Show call starts an asynchronous
 * bundle load whose progress callback builds the dialog once loading completes; later calls reuse
 * it. Redeeming decodes a code into a type and two random digits, rejects invalid or already used
 * codes, grants the matching template's gift and saves the used code list. InitFlag must run
 * before CDKeyGet, because the used code list is only filled there.
 */
using UnityEngine;
using System.Collections.Generic;

public class SystemSetManager : MonoBehaviour 
{
  private static SystemSetManager _instance = null; // 实例
  
  private UISystemSetDialog _uiSystemSetDialog = null;
  private UIGameInfoDialog _uiGameInfoDialog = null;
  private UICDKeyDialog _uiCDKeyDialog = null;

  private string _systemSetDialogUrl;
  private string _gameInfoUrl = "media/UI/SystemGameInfoDialog.dat";
  private string _cdKeyUrl;
  
  /// <summary>
  /// The 32 character alphabet for codes; each character stands for its index 0 to 31, so every
  /// code digit fits in five bits.
  /// </summary>
  private static char[] cdchars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789".ToCharArray();
  private List<CDkeyRecord> mPlayerCDkeys;
  /// <summary>
  /// Radix used to split a code type into two digits: type 100 becomes 3 and 22.
  /// </summary>
  private static int cdkeybase = 26;
  
  public static SystemSetManager Instance() //获得实例
  {
    return _instance;
  }
  
  private void Awake()
  {
    _instance = this;
  }


  public void InitFlag()
  {
    // A null list from the role data is replaced by an empty list and saved straight away, so
    // later lookups and additions always have a list.
    mPlayerCDkeys = RoleDataManager.Instance().GetCDKeyRecords();
    if(mPlayerCDkeys == null) //有bug,新手没有回传recordlist
    {
      mPlayerCDkeys = new List<CDkeyRecord>();
      RoleDataManager.Instance().SaveCDKeyRecords(mPlayerCDkeys);
    }
  }

  public void ShowSystemSetDialog()
  {
    if (_uiSystemSetDialog == null)
    {
      _systemSetDialogUrl = "media/UI/SystemSetDialog.dat";
      _gameInfoUrl = "media/UI/SystemGameInfoDialog.dat";
      
      List<string> urlList = new List<string>();
      urlList.Add(_systemSetDialogUrl);
      urlList.Add(_gameInfoUrl);
      // Both dialogs are requested in one load; AfterLoadingResource builds them together, leaving
      // the game info dialog hidden.
      VFS.AssetLoadManager.Instance().LoadAssets(ref urlList, AfterLoadingResource);
    }
    else
    {
      _uiSystemSetDialog.InitInfo();
      _uiSystemSetDialog.gameObject.SetActive(true);
    }
  }

  private void AfterLoadingResource(float progress)
  {
    if (progress >= 1.0f)
    {
      LoadSystemSetResource();
      LoadSystemInfoResource();
    }
  }

  private void LoadSystemSetResource()
  {
    AssetBundle setBundle = VFS.AssetBundleManager.Instance().GetAssetBundle(_systemSetDialogUrl);
    if (setBundle != null)
    {
      GameObject setDlgObject = GUIManager.Instance().AddDialogToUI(setBundle, true);
      _uiSystemSetDialog = setDlgObject.AddComponent<UISystemSetDialog>();
      _uiSystemSetDialog.InitInfo();
    }
  }

  private void LoadSystemInfoResource()
  {
    AssetBundle gameInfoBundle = VFS.AssetBundleManager.Instance().GetAssetBundle(_gameInfoUrl);
    if (gameInfoBundle != null)
    {
      GameObject gameInfoDlgObject = GUIManager.Instance().AddDialogToUI(gameInfoBundle, true);
      _uiGameInfoDialog = gameInfoDlgObject.AddComponent<UIGameInfoDialog>();
      _uiGameInfoDialog.gameObject.SetActive(false);
    }
  }

  private void AfterLoadingCDKeyResource(float progress)
  {
    if (progress >= 1.0f)
    {
      LoadCDKeyResource();
    }
  }
  
  private void LoadCDKeyResource()
  {
    AssetBundle cdKeyBundle = VFS.AssetBundleManager.Instance().GetAssetBundle(_cdKeyUrl);
    if (cdKeyBundle != null)
    {
      GameObject cdLogObject = GUIManager.Instance().AddDialogToUI(cdKeyBundle, true);
      _uiCDKeyDialog = cdLogObject.AddComponent<UICDKeyDialog>();
    }
  }
  
  public void ShowGameInfoDialog()
  {
    if (_uiGameInfoDialog == null)
    {
      // The dialog is built here only if its bundle is already available; when GetAssetBundle
      // returns null the field stays null and nothing is shown.
      LoadSystemInfoResource();
    }
    if (_uiGameInfoDialog != null)
      _uiGameInfoDialog.gameObject.SetActive(true);
  }

  public void ShowCDKeyDialog()
  {
    if (_uiCDKeyDialog == null)
    {
      _cdKeyUrl = "media/UI/CDKeyDialog.dat";
      
      List<string> urlList = new List<string>();
      urlList.Add(_cdKeyUrl);
      VFS.AssetLoadManager.Instance().LoadAssets(ref urlList, AfterLoadingCDKeyResource);
    }
    else
    {
      _uiCDKeyDialog.InitInfo();
      _uiCDKeyDialog.gameObject.SetActive(true);
    }
  }

  public void CDKeyGet(string cdkey) //输入的字符串
  {
    DebugManager.Instance().Log("当前替换cdkey：" +cdkey);

    // Decoding runs before the debug branch, so short debug inputs decode to type -1 but are never
    // reported as invalid.
    CDkeyRecord newrecord = Decode(cdkey);
    int type = newrecord.CDtype;

    // In debug mode an input of up to three characters is read as a type number and its code is
    // logged; 831 = 31 * 26 + 25 is the largest type whose two digits stay within the 32 character
    // alphabet.
    if(DebugManager.Instance().IsDebug && cdkey.Length <= 3)
    {
      int basenum;
      if(int.TryParse(cdkey, out basenum))
      {
        if(basenum <= 831) 
        {
          DebugManager.Instance().Log("当前生成的CDKEY为：" +Encode(basenum));  //831为最大base
        }
      }
      return;
    }
      
    DebugManager.Instance().Log("cdkey to type:" + type);
      
    if(type < 0)
    {
      SystemNoticeManager.Instance().ShowNotice(GlobalStringData.Instance().CDKeyRecheck, null, 1);
      return;
    }
      
    if(CheckIfCDKeyExist(newrecord))
    {
      SystemNoticeManager.Instance().ShowNotice(GlobalStringData.Instance().CDKeyUsedAlready, null, 1);
      return;
    }
      
    ExchangeCodeTemplate temp = ExchangeCodeData.Instance().GetTemplate(type);
    if(temp != null)
    {
      AchievementManager.Instance().GetGiftItem(temp.GiftID, 2);
      AddPlayerCDkeyRecord(newrecord);

      RoleDataManager.Instance().SaveCDKeyRecords(mPlayerCDkeys);
      SystemNoticeManager.Instance().ShowNotice(GlobalStringData.Instance().CDKeyReceiveSucceed, null, 1);
      return;
    }
    else
    {
      SystemNoticeManager.Instance().ShowNotice(GlobalStringData.Instance().CDKeyRecheck, null, 1);
      return;
    }
  }
  
  private bool CheckIfCDKeyExist(CDkeyRecord newrecord)
  {
    for(int i = 0;i < mPlayerCDkeys.Count; i++)
    {
      if(newrecord.IsEqual(mPlayerCDkeys[i]))
      {
        return true;
      }
    }
    return false;
  }
  
  private void AddPlayerCDkeyRecord(CDkeyRecord newrecord)
  {
    mPlayerCDkeys.Add(newrecord);
  }
  
  /// <summary>
  /// Returns a record with CDtype -1 for any code that is not eight characters long or whose check
  /// half does not match; otherwise it undoes the XOR mask. Example: digits 15, 26, 5, 9 give mix 5
  /// ^ 9 = 12, then 15 ^ 12 = 3 and 26 ^ 12 = 22, so the type is 3 * 26 + 22 = 100.
  /// </summary>
  public CDkeyRecord Decode(string code) //还原成正常字符串
  {
    CDkeyRecord newrecord = new CDkeyRecord();
    newrecord.CDtype = -1;
    
    if(code.Length!=8)
    {
      return newrecord; //异常值
    }
    
    List<int> checkList = new List<int>();
    List<int> sourceList = new List<int>();
    for(int i = 0;i < code.Length; i++)
    {
      if(i < 4)
      {
        // Characters outside the alphabet map to index 0, the same as the first alphabet
        // character.
        sourceList.Add(IndexOfChar(code[i]));
      }
      else
      {
        checkList.Add(IndexOfChar(code[i]));
      }
    }
    
    // The last four digits, after RoleDataManager.WorkTypeSort, must equal the first four position
    // by position, mirroring how Encode builds its check half.
    RoleDataManager.WorkTypeSort(ref checkList, checkList.Count);
    for(int i = 0;i < checkList.Count; i++)
    {
      if(checkList[i] != sourceList[i])
      {
        return newrecord; //异常值
      }
    }
    
    int mix = ( sourceList[2] ^ sourceList[3] );
    sourceList[0] = (sourceList[0] ^ mix);
    sourceList[1] = (sourceList[1] ^ mix);
    
    int type = sourceList[0]*cdkeybase + sourceList[1];
    
    newrecord.CDtype = type;
    newrecord.CodeBase2 = sourceList[2];
    newrecord.CodeBase3 = sourceList[3];
    return newrecord;
    
  }
  
  /// <summary>
  /// Builds four digits: the type split by 26, then two random digits whose XOR masks the first
  /// two; then it appends the WorkTypeSort of those four as the check half. Example: 100 with
  /// random digits 5 and 9 gives 15, 26, 5, 9 followed by the check half.
  /// </summary>
  public string Encode(int basevalue) //加密为字符串
  {
    List<int> intList = new List<int>();
    intList.Add(basevalue / cdkeybase);
    intList.Add(basevalue % cdkeybase);
    // Random.Range with int bounds excludes the upper bound, so these digits are 0 to 31.
    intList.Add(Random.Range(0,cdchars.Length));
    intList.Add(Random.Range(0,cdchars.Length));
    
    int mix = ( intList[2] ^ intList[3] );
    intList[0] = (intList[0] ^ mix);
    intList[1] = (intList[1] ^ mix);
    
    List<int> checkList = new List<int>();
    intList.ForEach((val) => {
      checkList.Add(val);
    });
    RoleDataManager.WorkTypeSort(ref checkList, checkList.Count);
    
    intList.AddRange(checkList);
    
    string code = string.Empty;
    for(int i = 0;i < intList.Count; i++)
    {
      code += IndexToChar(intList[i]);
    }
    return code;
  }
  
  private char IndexToChar(int val)
  {
    // An out of range digit becomes '0', which is not in the alphabet and so decodes back as 0.
    if(val < cdchars.Length)
      return cdchars[val];
    else
      return '0';
  }
  
  private int IndexOfChar(char c)
  {
    for(int i = 0;i < cdchars.Length; i++)
    {
      if(cdchars[i] == c)
        return i;
    }
    return 0;
  }
}
