/*
 * A singleton MonoBehaviour lets plain classes start coroutines on it and offers helpers that walk
 * a transform's hierarchy. Instance returns the component set in Awake. SetToLayer and
 * AddSZUIRenderQueue each act on the given transform, then recurse depth first into every child,
 * so every descendant is covered.
 */
using UnityEngine;
using System.Collections;

public class LogicHelper : MonoBehaviour {
    static  LogicHelper s_Instance;
    public  LogicHelper() {
    }
    public  static  LogicHelper Instance() {
        return s_Instance;
    }
	// Use this for initialization
	void Awake () {
        s_Instance = this;
	}
	void Start () {
	
	}
    // Update is called once per frame
    void Update() {

    }
    
    public  void  LogicStartCoroutine(IEnumerator enumerator) {
        // Coroutines started here run on this component and stop if its GameObject is deactivated
        // or destroyed.
        StartCoroutine(enumerator);
    }

    /// <summary>
    /// 设置对象及其子对象的层
    /// </summary>
    /// <param name="transform"></param>
    public  void  SetToLayer(Transform transform, int layer) {
        // The parent is set first, then each child in index order, and the recursion depth equals
        // the depth of the hierarchy.
        transform.gameObject.layer = layer;
        for (int i = 0; i < transform.childCount; ++i) {
            SetToLayer(transform.GetChild(i), layer);
        }
    }

    /// <summary>
    /// AddSZUIRenderQueue
    /// </summary>
    /// <param name="transform"></param>
    public  void AddSZUIRenderQueue(Transform transform) {
        transform.gameObject.AddComponent<SZUIRenderQueueToWidget>();
        for (int i = 0; i < transform.childCount; ++i) {
            AddSZUIRenderQueue(transform.GetChild(i));
        }
    }
}
