/*
 * Keeps one checkpoint position for respawning. While play runs, its z slides toward negative at
 * the platform base speed to track the scrolling world, and it is dropped once it passes z -80.
 * Relive turns the remaining distance into a time for the platforms, then resets the checkpoint.
 */
using UnityEngine;
public class CheckPointManager
{
    private static CheckPointManager ms_instance;

    Vector3 checkPoint = new Vector3(0, 0, 0);
    bool hasCheckPoint = false;
    float elapsed = 0;
    public CheckPointManager()
    {

    }

    public static CheckPointManager Instance()
    {
        if (ms_instance == null)
        {
            ms_instance = new CheckPointManager();
        }
        return ms_instance;
    }

    public Vector3 GetCheckPoint() {
        return checkPoint;
    }

    public void SetCheckPoint(GameObject checkPointObject) {
        hasCheckPoint = true;
        elapsed = 0;
        checkPoint = checkPointObject.transform.position;
    }

    public void Relive() {
        // Distance over speed: z 30 at base speed 10 gives 3. A zero base speed gives an infinite
        // or NaN float, not an exception.
        float time = checkPoint.z / PlatformManager.Instance().GetBaseSpeed();
        PlatformManager.Instance().UpdateAllObject(time);
        checkPoint.x = 0;
        checkPoint.y = 0;
        checkPoint.z = 0;
    }

    public void UpdatePosition() {
        if (!hasCheckPoint || !PlayLogic.Instance().isPlaying) {
            return;
        }

        elapsed += UnityEngine.Time.deltaTime;
        checkPoint.z -= UnityEngine.Time.deltaTime * PlatformManager.Instance().GetBaseSpeed();
        // Once far enough behind, the checkpoint is forgotten and reset to the origin.
        if (checkPoint.z <= -80) {
            elapsed = 0;
            hasCheckPoint = false;
            checkPoint.x = 0;
            checkPoint.y = 0;
            checkPoint.z = 0;
        }
    }
}
