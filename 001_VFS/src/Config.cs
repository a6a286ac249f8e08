public class Config
{
	public static string GAMEDATANAME = "";
    /// <summary>
    /// The path is relative to the Unity data folder, three levels up from it.
    /// </summary>
    public static string GAMEDATANAMELOCALDISK = string.Concat("file:///", UnityEngine.Application.dataPath, "/../../../product/client/");
    public static string DATA_PATH_LV1 = "Level1";

}
