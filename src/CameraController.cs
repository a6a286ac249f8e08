/*
 * Moves a camera each late update toward a configured offset from a followed transform, with an
 * optional random shake on top. Init and SetConfig load a position and rotation from a
 * CameraConfigData template; startGame makes them the target and starts following. In game, the
 * target position is a local offset transformed by the followed transform, and its yaw is added to
 * the target rotation. During the opening the camera instead looks at a point drifting toward
 * lookAtTf. The pose is reached by SmoothDamp, or by fixed per-frame steps while bCameraLerping is
 * set.
 */
using System;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the last instance that woke.
    /// </summary>
    public static CameraController instance;

    float smoothTime = 0.1f;


    /// <summary>
    /// Per-frame step sizes in the lerping branch of LateUpdate, in units and degrees; they are not
    /// scaled by time.
    /// </summary>
    float moveSpeed = 0.4f;
    float rotateSpeed = 6;

    private bool m_bFirstInit = true;
    /// <summary>
    /// Shake duration in seconds; shakeScale is the starting maximum offset in degrees on each
    /// Euler axis.
    /// </summary>
    float shakeSpeed=0.7f;
    float shakeScale=0.45f;
    public Vector3 inGamePosition;
    public Vector3 inGameRotation;
    /// <summary>
    /// Point the camera looks at during the opening; it drifts toward lookAtTf when lookAtPlayer is
    /// set.
    /// </summary>
    Vector3 defaultPos=new Vector3(1.74f,1.25f,-5.58f);
    private Vector3 m_InitPos = new Vector3();
    private Quaternion m_InitRotation = new Quaternion();
    private int m_nCurCameraID = -1;

    private Vector3 targetPos;
    private Quaternion InitRotation;
    private bool bCameraLerping;
    private bool gameRuning;
    private float shakeValue;
    private bool isShake;
    private float shakeTime;
    private float timeLerp;
    private float shakeMax;
    private Transform tr;
    private PlayerController player;
    private Transform bootTransform;
    public Transform lookAtTf;
    public bool lookAtPlayer;
    private CameraConfigTemplate m_cameraTemplate;
    private bool isOpening;

    public void Awake()
    {
        instance = this;
        m_InitPos = this.transform.position;
        m_InitRotation = this.transform.rotation;
    }

    // Use this for initialization
    private void Start()
    {
    }
    /// <summary>
    /// 设置平移的时间
    /// </summary>
    /// <param name="time">时间</param>
    public void SetSmoothMoveTime(float time)
    {
        smoothTime = time;
    }

    /// <summary>
    /// 初始化摄影机参数
    /// </summary>
    /// <param name="nCameraID"></param>
    public void Init(int nCameraID = 2)
    {
        // The template is reloaded only when the id changes, but the target always resets to the
        // current pose, so the camera stays put until startGame or SetConfig sets a new target.
        if (m_nCurCameraID != nCameraID)
        {
            m_nCurCameraID = nCameraID;
            this.m_cameraTemplate = CameraConfigData.Instance().GetTemplate(nCameraID);
            inGameRotation = new Vector3(this.m_cameraTemplate.RotationX, this.m_cameraTemplate.RotationY,
                this.m_cameraTemplate.RotationZ);
            inGamePosition = new Vector3(this.m_cameraTemplate.PositionX, this.m_cameraTemplate.PositionY,
                this.m_cameraTemplate.PositionZ);
        }
        tr = transform;
        targetPos = tr.position;
        InitRotation = this.tr.rotation;

        //关闭气流
        ParticleSystem particle = GetParticleByName(GameDef.PARTICLERingRed);
        if(particle)
            particle.Stop();

        ParticleSystem effect = GetParticleByName(GameDef.PARTICLEBuff);
        if (effect)
            effect.Stop();

    }

    public void SetConfig(int nID)
    {
        // Unlike Init, a newly loaded template also becomes the target at once, so a running
        // camera moves toward it.
        if (m_nCurCameraID == nID)
            return;

        m_nCurCameraID = nID;
        this.m_cameraTemplate = CameraConfigData.Instance().GetTemplate(nID);
        inGameRotation = new Vector3(this.m_cameraTemplate.RotationX, this.m_cameraTemplate.RotationY,
            this.m_cameraTemplate.RotationZ);
        inGamePosition = new Vector3(this.m_cameraTemplate.PositionX, this.m_cameraTemplate.PositionY,
            this.m_cameraTemplate.PositionZ);

        targetPos = inGamePosition;        
        InitRotation.eulerAngles =inGameRotation;
    }

    public ParticleSystem GetParticleByName(string effName)
    {
        // GetComponentsInChildren searches only active objects by default; the first matching name
        // wins, and null means none matched.
        ParticleSystem[] effArr = this.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem e in effArr)
        {
            if (e.name == effName)
            {
                return e;
            }
        }
        return null;
    }

    public void startGame(Transform target)
    {
        bootTransform = target;
        targetPos = inGamePosition;
        InitRotation.eulerAngles =inGameRotation;
        gameRuning = true;
        isShake = false;
    }

    void addShake(float scale)
    {
        shakeValue += scale;
        if (shakeValue < 0)
            shakeValue = 0;
    }

    public void GameOver()
    {
        gameRuning = false;
    }

    public void shake()
    {
        // A shake already running is not restarted, and a zero scale or a zero duration disables
        // shaking.
        if (isShake || shakeScale==0 || shakeSpeed==0)
            return;
        isShake = true;
        shakeTime = Time.time;
        shakeMax = shakeScale;
        // This is the per-second decay that brings shakeMax to zero just as the shake ends: 0.45 /
        // 0.7 ≈ 0.64 degrees per second, reaching zero at 0.7 s.
        timeLerp = shakeScale / shakeSpeed;
    }

    public void SetOpening(bool flag)
    {
        isOpening=flag;
    }

    public void LateUpdate()
    {
        // Either flag keeps the update going, so a shake started after GameOver still runs to its
        // end.
        if (!gameRuning && !isShake)
            return;
        
        Vector3 currPos;
        if(InfiniteAssetManager.Instance().IsInGame()&&bootTransform!=null)
        {
            // Here targetPos is a local offset. Outside the game, or with no followed transform,
            // it is used as a world position.
            currPos =bootTransform.TransformPoint(targetPos);

        }
        else
        {
            currPos =targetPos;
        }

        Vector3 targetEulerAngles =InitRotation.eulerAngles;
        if(InfiniteAssetManager.Instance().IsInGame()&&bootTransform!=null)
        {
            targetEulerAngles.y+= bootTransform.eulerAngles.y ;
        }

        Quaternion newRotation=tr.rotation;
        newRotation.eulerAngles=targetEulerAngles;
        if (isOpening)
        {
            if (lookAtPlayer)
            {

                // The look point moves 0.01 units per frame, so its speed depends on the frame
                // rate.
                defaultPos=Vector3.MoveTowards(defaultPos,lookAtTf.position,0.01f);
            }

            tr.LookAt(defaultPos);
            // The raw targetPos is used here, not the transformed currPos, and the early return
            // skips the shake.
            tr.position = targetPos;
            return;
        }

        if (bCameraLerping)
        {
            bool cameraStop = true;
            // Lerping ends only when position and rotation are both within tolerance in the same
            // frame.
            if ((tr.position - currPos).sqrMagnitude > 0.001)
            {
                cameraStop = false;
                tr.position = Vector3.MoveTowards(tr.position, currPos, moveSpeed);
            }
            if (Quaternion.Angle(tr.rotation, newRotation) > 0.001)
            {
                cameraStop = false;
                tr.rotation = Quaternion.RotateTowards(tr.rotation, newRotation, rotateSpeed);
            }
            bCameraLerping = !cameraStop;
        }
        else
        {
            // Velocity starts at zero each frame, so each step depends only on the current gap and
            // smoothTime.
            Vector3 velocity=Vector3.zero;
            tr.position = Vector3.SmoothDamp(tr.position, currPos, ref velocity, smoothTime);
            if (m_bFirstInit && player != null && player.inAir())
            {
                Vector3 value = tr.position;
                value.y = currPos.y;
                tr.position = value;
            }

            tr.rotation = Quaternion.RotateTowards(tr.rotation, newRotation, rotateSpeed);
            // The rotation ends each frame exactly at the target rotation.
            tr.rotation = newRotation;
        }

        if (isShake)
        {
            // The shake adds a random offset of up to shakeMax degrees on each axis of
            // newRotation, and replaces the rotation set above.
            Vector3 tempR = newRotation.eulerAngles;
            tempR.Set(tempR.x +
            UnityEngine.Random.Range(-shakeMax, shakeMax),
					tempR.y + UnityEngine.Random.Range(-shakeMax, shakeMax),
					tempR.z + UnityEngine.Random.Range(-shakeMax, shakeMax));

            shakeMax -= timeLerp * Time.deltaTime;
            tr.eulerAngles = tempR;
            if (Time.time - shakeTime > shakeSpeed)
            {
                isShake = false;
            }
        }
    }
}
