/*
 * Holds state for a reusable map object. init copies speed, run-on-top, height and the sky flag
 * from a MapConfigTemplate, and StarScroll sets isWork. Clear resets the flags and deactivates the
 * object. reset restores the config values and the obstacle layer, then drops the template, so
 * init must run again before the next reset.
 */
using UnityEngine;

public  class Obstacle : MonoBehaviour
{
    public string key;

    public bool isWork = false;
    public bool isFlyAway = false;
    public float inSpeed;
    /// <summary>
    /// Effects read this as the gap to the player when they compare it with collection thresholds;
    /// Clear sets it back to 0.
    /// </summary>
    public  float distance = 0;
    public bool canRunOnTop;
    public bool isFirstApproach = true;
    public bool isPlatform;
    public float height=0.5f;
    public bool isInSky;

	public BoxColliderHelper boxColliderHelper=null;

    private bool self_active;

    private MapConfigTemplate mapConfigData;

    public Obstacle()
    {
    }

    public virtual void init(MapConfigTemplate temp)
    {
        mapConfigData = temp;
        inSpeed = (float)mapConfigData.speed;
        canRunOnTop = mapConfigData.canRunOnTop;
        height = mapConfigData.height;
        isInSky = mapConfigData.IsSpecial;
    }
    public void reset()
    {
        inSpeed = (float)mapConfigData.speed;
        canRunOnTop = mapConfigData.canRunOnTop;
        height = mapConfigData.height;
        if(mapConfigData.type == AoIType.obstacle)
            this.gameObject.layer = GameDef.LAYER_OBSTACLE;
        mapConfigData = null;
    }

    public void Clear()
    {
        isWork = false;
        isFlyAway = false;
        distance = 0;
        inSpeed = 0f;
        self_active = false;
        this.gameObject.SetActive(false);
        isFirstApproach = true;
    }

    void Awake()
    {
        
    }

    /// <summary>
    /// Leaves boxColliderHelper null when the object has its own BoxCollider. Otherwise it adds a
    /// helper to the first BoxCollider found depth-first among descendants, and the loop condition
    /// ends the search there.
    /// </summary>
    public void LookforBoxCollider()
    {
        BoxCollider collider = this.gameObject.GetComponent<BoxCollider>();
        if(collider!=null)
        {
            boxColliderHelper = null;
            return;
        }
        boxColliderHelper = null;
        ChildCheck(this.transform);
    }

    private void ChildCheck(Transform root)
    {
        BoxCollider collider = root.GetComponent<BoxCollider>();
        if(collider!=null)
        {
            boxColliderHelper = root.gameObject.AddComponent<BoxColliderHelper>();
            return;
        }

        for(int i=0;i<root.childCount && boxColliderHelper==null;++i)
        {
            ChildCheck(root.GetChild(i));
        }
    }

    public void StarScroll()
    {
        isWork = true;
    }
    public void SetSelfActive(bool value)
    {
        // Kept in step with the GameObject's active state, so GetSelfActive returns the last value
        // set here or by Clear.
        self_active = value;
        this.gameObject.SetActive(value);
    }

    public bool GetSelfActive()
    {
        return self_active;
    }
    
}
