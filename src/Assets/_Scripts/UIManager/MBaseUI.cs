/*
 * Base for panels that slide in and out with a 0.2-second position tween. Awake records the
 * starting position as the shown place, and HidePos holds the off-screen place. Show tweens back
 * to the start, and UnShow tweens to HidePos and, through the OnVisible callback, deactivates the
 * object. The remaining members are thin wrappers over Extension helpers for subclasses.
 */
using UnityEngine;
using System;

public class MBaseUI : MonoBehaviour
{
    //初始位置,以便复原
    public Vector3 mOrinPos;
    //隐藏位置
    private Vector3 mHidePos;

    public virtual void Awake()
    {
        // Subclasses that override Awake must call this, or Show will tween to a zero position.
        this.mOrinPos = this.transform.localPosition;
    }
    /// <summary>
    /// 运动
    /// </summary>
    /// <param name="iTarget">被运动物</param>
    /// <param name="iFunName">执行方法</param>
    /// <param name="iEndPos">目的地</param>
    public virtual void Move(GameObject iTarget, String iFunName, Vector3 iEndPos)
    {
        // The tween calls the method named iFunName on iTarget when it finishes; a null name means
        // no callback.
        TweenPosition.Begin(gameObject, 0.2f, iEndPos);
        gameObject.GetComponent<TweenPosition>().eventReceiver = iTarget;
        gameObject.GetComponent<TweenPosition>().callWhenFinished = iFunName;
    }

    public virtual void Move(GameObject iTarget, String iFunName, Vector3 iStartPos, Vector3 iEndPos)
    {
        gameObject.transform.localPosition = iStartPos;
        Move(iTarget, iFunName, iEndPos);
    }

    public virtual void OnVisible()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// 出现
    /// </summary>
    public virtual void Show()
    {
        MGameSys.Self.mMaskObj.SetActive(true);
        Show(gameObject,"ShowFinish");
    }
    /// <summary>
    /// 出现
    /// </summary>
    public virtual void Show(GameObject iObj, String iFuntionName)
    {
        // Starting from the current position makes a Show during a hide tween continue smoothly
        // from where the panel is.
        Move(iObj, iFuntionName, transform.localPosition,mOrinPos);
        gameObject.SetActive(true);
    }
    /// <summary>
    /// 隐藏
    /// </summary>
    public virtual void UnShow()
    {
        MGameSys.Self.mMaskObj.SetActive(true);
        // The hide ends in OnVisible, which deactivates the object.
        Move(gameObject, "OnVisible", mHidePos);
    }

    public virtual void UnShow(bool iIsVisible)
    {
        // With true, the panel slides away but stays active, because no callback is given.
        if(iIsVisible)
            Move(gameObject, null, mHidePos);
        else
            UnShow();
    }
    /// <summary>
    /// 隐藏位置
    /// </summary>
    public Vector3 HidePos
    {
        get
        {
            return mHidePos;
        }
        set
        {
            mHidePos = value;
            // Setting the hidden position also moves the panel there at once.
            this.LocalPostion(mHidePos);
        }
    }
    /// <summary>
    /// 重置界面
    /// </summary>
    public void RePos()
    {
        // Reassigning the same value snaps the panel to its hidden spot, then it is deactivated.
        HidePos = mHidePos;
        gameObject.SetActive(false);
    }
    private void ShowFinish()
    {
    }

    //子物件與元件(同Extension, 供子類別直接呼叫)
    public Transform FindChild(string iPath)
    {
        return Extension.FindChild(this, iPath);
    }
    public T GetComponent<T>(string iPath) where T : Component
    {
        return Extension.GetComponent<T>(this, iPath);
    }
    public T GetComponent<T>(Component iObj, string iPath) where T : Component
    {
        return Extension.GetComponent<T>(iObj, iPath);
    }
    public T AddComponent<T>() where T : Component
    {
        return Extension.AddComponent<T>(this);
    }
    public T AddComponent<T>(string iPath) where T : Component
    {
        return Extension.AddComponent<T>(this, iPath);
    }
    public T AddComponent<T>(Component iObj) where T : Component
    {
        return Extension.AddComponent<T>(iObj);
    }
    public T AddComponent<T>(Component iObj, string iPath) where T : Component
    {
        return Extension.AddComponent<T>(iObj, iPath);
    }
    public void AddChild(GameObject iChild)
    {
        Extension.AddChild(this, iChild);
    }
}
