using UnityEngine;
using System.Collections.Generic;      // 为了使用泛型类List<T>

/// <summary>
/// Logic基类
/// </summary>
public class LogicBase {

    #region Members

    /// <summary>
    /// Created on the first AddDialog. It holds references only and never destroys the objects.
    /// </summary>
    List<GameObject> m_AllDialog;   ///< 一个Logic中所有的打开的Dialog

    #endregion

    #region Methods
    /// <summary>
    /// 构造函数
    /// </summary>
    public  LogicBase() {
    }

    /// <summary>
    /// 每帧执行的函数
    /// </summary>
    /// <param name="elapseTime"></param>
    public virtual void Update(float elapseTime) {
    }

    /// <summary>
    /// 开始的函数
    /// </summary>
    public virtual void Init() {
    }

    /// <summary>
    /// 离开时清楚的函数
    /// </summary>
    public virtual void Clear() {
        // Overrides should call base.Clear() so that registered dialogs get hidden.
        HideAllDialog();
    }

    /// <summary>
    /// 隐藏所有的Dialog
    /// </summary>
    public void HideAllDialog() {
        if (m_AllDialog == null) {
            return;
        }
        // Dialogs are only deactivated and kept in the list, so they can be shown again later. An
        // entry that has been destroyed would throw here.
        foreach (GameObject dlg in m_AllDialog) {
            dlg.SetActive(false);
        }
    }

    /// <summary>
    /// 添加一个Logic所属的Dialog
    /// </summary>
    /// <param name="dlg"></param>
    public void AddDialog(GameObject dlg) {
        if (m_AllDialog == null) {
            m_AllDialog = new List<GameObject>();
        }
        // No duplicate check is made, so adding the same dialog twice keeps two entries; Remove
        // takes out only one of them.
        m_AllDialog.Add(dlg);
    }
    
    /// <summary>
    /// 删除一个Dialog
    /// </summary>
    /// <param name="dlg"></param>
    public void DeleteDialog(GameObject dlg) {
        if (m_AllDialog == null || false == m_AllDialog.Contains(dlg)) {
            return;
        }
        m_AllDialog.Remove(dlg);
    }

    #endregion
}
