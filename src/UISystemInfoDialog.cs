/*
 * Shows short floating messages using a fixed pool made from this object's children, each with a
 * UILabel and a TweenAlpha. _useIndex holds the pool indices currently shown, oldest first.
 * AddInfo takes the lowest free label, or forces the oldest one to finish when none is free, and
 * then restacks the visible labels. When a label's tween ends, LabelAlphaHelper hides it and calls
 * onFinishBack, which frees its index. Labels left on screen are not moved again until the next
 * AddInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISystemInfoDialog : MonoBehaviour {

    private List<LabelAlphaHelper> _labelList;


    /// <summary>
    /// Ordered by show time, so index 0 is always the oldest visible label; ForceFinishedItem
    /// depends on this.
    /// </summary>
    private List<int> _useIndex;


    /// <summary>
    /// Y positions for stacked labels, newest first. Because there are five slots, no more than
    /// five labels may be in use at once.
    /// </summary>
    private static int[] posList = new int[]
    {
        -80,
        -40,
        0,
        40,
        80
    };

    void Awake(){
        _useIndex = new List<int>();
        _labelList = new List<LabelAlphaHelper>();

        // Every child needs both components; the pool index is the child's sibling index.
        for(int i=0;i<transform.childCount;i++){
            Transform childTransform = transform.GetChild(i);
            UILabel label = childTransform.GetComponent<UILabel>();
            TweenAlpha tween = childTransform.GetComponent<TweenAlpha>();

            LabelAlphaHelper item = new LabelAlphaHelper(i,label,tween,onFinishBack);
            _labelList.Add(item);
        }

        for(int i=0;i<_labelList.Count;i++){
            _labelList[i]._label.gameObject.SetActive(false);
        }
    }

    private void onFinishBack(int index){
        _useIndex.Remove(index);
    }

    public void AddInfo(string str){

        LabelAlphaHelper item= GetUnuseItem();
        if (item == null) {
            // Finishing the oldest item removes its index from _useIndex through the callback, so
            // the second GetUnuseItem call then finds it free. This requires at least one pool
            // child.
            ForceFinishedItem();
            item= GetUnuseItem();
        }
        _useIndex.Add(item._index);
        item.ShowLabel(str);
        UpdateLabelPos();
    }

    private LabelAlphaHelper GetUnuseItem(){
        for (int i = 0; i < _labelList.Count; i++) {
            if(_useIndex.IndexOf(i)>=0){
                continue;
            }

            return _labelList[i];
        }
        return null;
    }

    private void ForceFinishedItem(){
        _labelList[_useIndex[0]].onFinished();
    }

    /// <summary>
    /// The newest label (last in _useIndex) gets posList[0], and older ones move up 40 each. With
    /// three in use, the newest is at -80, the next at -40 and the oldest at 0.
    /// </summary>
    private void UpdateLabelPos(){
        for (int i = _useIndex.Count; i > 0; i--) {
            int pos =  _useIndex.Count - i ;
            _labelList[_useIndex[i-1]].UpdatePos(posList[pos]);
        }
    }
}

/// <summary>
/// Pairs one pooled label with its fade tween and reports its pool index back when the fade
/// completes or is forced to finish.
/// </summary>
class LabelAlphaHelper{
    public UILabel _label;
    public TweenAlpha _tween;
    public int _index;
    
    private FinishBack _finishBack;
    
    public delegate void FinishBack(int index);

    public LabelAlphaHelper(int index, UILabel label, TweenAlpha tween,FinishBack back){
        _finishBack = back;
        _label = label;
        _tween = tween;
        _index = index;    
    }

    public void ShowLabel(string str){
        _label.gameObject.SetActive(true);
        // Registered per showing and removed again in onFinished, so each display gets exactly one
        // completion call.
        EventDelegate.Add(_tween.onFinished, onFinished);
        _label.text = str;
        _tween.PlayForward();
    }

    public void UpdatePos(int posY){
        Vector3 newPos = _label.transform.localPosition;
        newPos.y = posY;
        _label.transform.localPosition = newPos;

    }

    public void onFinished(){
        EventDelegate.Remove(_tween.onFinished, onFinished);
        // Resets the tween so the next PlayForward starts from the beginning.
        _tween.ResetToBeginning();
        _label.gameObject.SetActive(false);
        _finishBack(_index);
    }

}
