/*
 * Turns keyboard keys and single-finger swipes into player moves (jump, slide, turn left, turn
 * right). Update runs both handlers only while PlayLogic reports playing or guide status and
 * neither loading nor opening is in progress. Key handling comes first. Touch handling records
 * where a touch starts, waits until the finger has moved at least 20 pixels, then fires one move
 * and locks until every finger lifts or Reset is called.
 */
using UnityEngine;

public class InputController : MonoBehaviour
{
    private const float SLIP_MIN_PIXELS = 20f;
    /// <summary>
    /// Equals SLIP_MIN_PIXELS squared (20 * 20), so the distance test can use sqrMagnitude without
    /// a square root.
    /// </summary>
    private const float SLIP_MIN_PIXELS_SQR = 400f;

    private PlatformManager mPlatformManager;

    private static InputController _instance;

    public bool moveMouseToChangeSlots = true;

    /// <summary>
    /// True while a swipe may still fire; cleared after one move, so a held finger yields one move
    /// per touch.
    /// </summary>
    private bool mSwitch = true;

    /// <summary>
    /// Vector2.zero means no start recorded, so a touch that begins exactly at screen origin is
    /// re-recorded on the next frame.
    /// </summary>
    private Vector2 mTouchBegin = Vector2.zero;

    private Vector2 mTouchPos = Vector2.zero;

    public InputController()
    {

    }

    public static InputController Instance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
    }
    
    void Start()
    {
        mPlatformManager = PlatformManager.Instance();
    }
    
    public void StartGame()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!(PlayLogic.Instance().isPlaying || PlayLogic.Instance().isGuideStatus))
        {
            return;
        }

        if (LoadingManager.Instance().IsLoading() || PlayLogic.Instance().isOpening)
        {
            return;
        }

        HandleEditor();
        HandleTouch();
    }

    //Handle key events
    private void HandleEditor()
    {
        if (Input.GetKeyDown(KeyCode.Space)
            || Input.GetKeyDown(KeyCode.W)
            || Input.GetKeyDown(KeyCode.UpArrow))
        {
            PlayerController.Instance().jump(JumpType.jump_type_normal);
        }

        // Slide, left and right are exclusive within one frame in this order, while jump can
        // combine with any of them.
        if (Input.GetKeyDown(KeyCode.S)
            || Input.GetKeyDown(KeyCode.DownArrow))
        {
            PlayerController.Instance().slide();
        }
        else if (Input.GetKeyDown(KeyCode.A)
            || Input.GetKeyDown(KeyCode.LeftArrow))
        {
            PlayerController.Instance().turnLeft();
        }
        else if (Input.GetKeyDown(KeyCode.D)
            || Input.GetKeyDown(KeyCode.RightArrow))
        {
            PlayerController.Instance().turnRight();
        }
    }
    private void HandleTouch()
    {
        int nTouchCount = Input.touchCount;
        if(nTouchCount > 0)
        {
            Touch t = Input.GetTouch(0);
            // Only the first touch is tracked.
            mTouchPos = t.position;
        }
        //touch begin
        if (nTouchCount == 0)
        {
            mTouchBegin = Vector2.zero;
            mSwitch = true;
            return;
        }
        if (!mSwitch)
        {
            return;
        }

        // The first frame of a touch only stores its start point, so a move can fire on a later
        // frame at the earliest.
        if (mTouchBegin == Vector2.zero)
        {
            mTouchBegin = mTouchPos;
            return;
        }
        //determine the swipe direction
        Vector2 delta = mTouchPos - mTouchBegin;
        // Example: delta (12, 15) gives 144 + 225 = 369, so nothing fires; delta (12, 16) gives
        // exactly 400, which passes.
        if (delta.sqrMagnitude < SLIP_MIN_PIXELS_SQR)
        {
            return;
        }
        // Cleared before the direction is known, so a None result still uses up this touch.
        mSwitch = false;
        GesturesHelper.SwipeDirection direction = GesturesHelper.GetSwipeDirection(delta, 1.0f, 4);
        switch (direction)
        {
            case GesturesHelper.SwipeDirection.Right:
                PlayerController.Instance().turnRight();
                break;
            case GesturesHelper.SwipeDirection.Left:
                PlayerController.Instance().turnLeft();
                break;
            case GesturesHelper.SwipeDirection.Up:
                PlayerController.Instance().jump(JumpType.jump_type_normal);
                break;
            case GesturesHelper.SwipeDirection.Down:
                PlayerController.Instance().slide();
                break;
            default:
                // None.
                break;
        }
    }

    /// <summary>
    /// Clears the start point and the lock; if a finger is still down, its next position becomes a
    /// new swipe start.
    /// </summary>
    public void Reset()
    {
        mTouchBegin = Vector2.zero;
        mSwitch = true;
    }
}
