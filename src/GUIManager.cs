/*
 * Keeps one scene-wide manager for the NGUI panel found at "GUIRoot". Awake stores itself in a
 * static slot and caches that panel and its camera, so every other method depends on Awake having
 * run first. Dialogs built from asset bundles are parented under the panel and, unless the caller
 * opts out, recorded in a list that ClearDialog destroys in one pass. The other helpers turn a
 * child's position into panel-local or scaled coordinates and tint whole widget trees.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GUIManager : MonoBehaviour
{
    /// <summary>
    /// Returns whatever the most recent Awake stored: null before any Awake, and the last instance
    /// if several run.
    /// </summary>
    public static GUIManager Instance()
    {
        return e_Instance;
    }

    void Awake()
    {
        e_Instance = this;

        _DialogList = new List<GameObject>();
        GameObject obj = GameObject.Find("GUIRoot");
        _UIPanel = obj.GetComponent<UIPanel>();

        GameObject uiCameraObj = GameObject.Find("GUIRoot/Camera");
        uiCamera = uiCameraObj.GetComponent<Camera>();
    }

    public void ClearDialog()
    {
        DebugManager.Instance().Log("GUIManager.ClearDialog()");
        // Each entry is removed from the list before being destroyed, so the loop ends once the
        // list is empty and no object is destroyed twice.
        while (_DialogList.Count > 0)
        {
            GameObject go = _DialogList[0];
            _DialogList.Remove(go);
            UnityEngine.Object.Destroy(go);
        }
        UISpriteFlyBox.ClearPool();
    }

    public Transform GetGUIChild(string name)
    {
        return _UIPanel.transform.FindChild(name);
    }

    public Vector3 GetGUIPos(Transform localPosChild)
    {
        Vector3 localPos = localPosChild.localPosition;

        Transform temp = localPosChild;
        // Ancestors are matched with the panel by name, not by reference. Only x and y are summed,
        // so z stays the child's own value and parent rotation or scale is ignored. Example: a
        // child at (10,5) under a parent at (100,50) that sits directly in the panel gives
        // (110,55).
        while (temp.parent.name != _UIPanel.transform.name)
        {
            localPos.x += temp.parent.localPosition.x;
            localPos.y += temp.parent.localPosition.y;
            temp = temp.parent;
        }

        return localPos;
    }

    public Vector3 GetObject3DPos(Vector3 localPos)
    {
        // Each axis is multiplied by the panel's local scale. Example: x 110 at scale 0.002
        // becomes 0.22.
        localPos.x = localPos.x * _UIPanel.transform.localScale.x;
        localPos.y = localPos.y * _UIPanel.transform.localScale.y;
        localPos.z = localPos.z * _UIPanel.transform.localScale.z;

        return localPos;
    }

    public void SetGray(UIPanel uiPanel, bool isGray)
    {
        Color tarColor = isGray? Color.grey : Color.white;
        CGrayChildren(uiPanel.transform, tarColor);
    }

    private void CGrayChildren(Transform dialogTrans, Color tarColor)
    {
        // Depth-first recursion recolours the widget on every descendant. The starting transform's
        // own widget is left unchanged.
        for (int i = 0; i < dialogTrans.childCount; i++)
        {
            UIWidget uiWidget = dialogTrans.GetChild(i).GetComponent<UIWidget>();

            if (uiWidget != null)
            {
                uiWidget.color = tarColor;
            }

            CGrayChildren(dialogTrans.GetChild(i), tarColor);
        }
    }

    void Update()
    {
    }

    public void HideGUI(bool hide)
    {
        _UIPanel.gameObject.SetActive(!hide);
    }
    
    public GameObject AddDialogToUI(AssetBundle bundle, bool isNeedClear = true)
    {
        GameObject obj = NGUITools.AddChild(_UIPanel.gameObject, (GameObject)bundle.mainAsset);
        if (obj == null)
        {
            return obj;
        }
        obj.SetActive(true);

        // An untracked dialog is still created and shown, but ClearDialog will not destroy it.
        if (!isNeedClear)
        {
            return obj;
        }

        if (_DialogList.Contains(obj))
        {
            return obj;
        }
        _DialogList.Add(obj);
        return obj;
    }
    private static GUIManager e_Instance;
    
    private UIPanel _UIPanel;
    private List<GameObject> _DialogList;

    public Camera uiCamera;
}
