/*
 * Keeps its object alive across scene loads and forwards app lifecycle events to Umeng analytics:
 * resume on wake, pause or resume on pause callbacks, and kill on quit.
 */
using UnityEngine;
using System.Reflection;

[Obfuscation(Exclude = true)]
public class UmengManager : MonoBehaviour
{
    /// <summary>
    /// Starts true, so the first OnApplicationPause reports a pause, the second a resume, and so
    /// on.
    /// </summary>
    private bool isPause = true;
    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
        Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
    }

    void OnApplicationPause()
    {
        if (isPause)
            Umeng.Analytics.onPause();
        else
            Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
        isPause = !isPause;
    }

    void OnApplicationQuit(){
        Umeng.Analytics.onKillProcess ();
    }
}
