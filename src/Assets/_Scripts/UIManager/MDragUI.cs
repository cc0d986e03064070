/*
 * Drives a clipped, draggable list: it places a scroll-bar thumb sprite along a track sprite to
 * match the panel's vertical offset, keeps only the items inside a fixed world-space region
 * active, and slides the items horizontally with staggered tweens. AutoSet supplies the limits,
 * panel width and per-item thumb scale that Update, RangeShow and the fly methods read. Update
 * pins the thumb while the panel is past a limit and otherwise calls RangeShow. FlyIn and FlyOut
 * hand an optional finish callback to the item whose tween ends last.
 */
using System;
using UnityEngine;

public class MDragUI : MonoBehaviour
{
    /// <summary>
    /// Exposes mScrollBg, the scroll track sprite.
    /// </summary>
    public UISlicedSprite background
    {
        get
        {
            return mScrollBg;
        }
        set
        {
            if (mScrollBg != value)
            {
                mScrollBg = value;
            }
        }
    }

    /// <summary>
    /// Exposes mScrollPic, the scroll thumb sprite.
    /// </summary>
    public UISlicedSprite foreground
    {
        get
        {
            return mScrollPic;
        }
        set
        {
            if (mScrollPic != value)
            {
                mScrollPic = value;
            }
        }
    }

    public float mUpLimit = 168f;
    public float mDownLimit = 0;
    public float mSpacing = 130;
    public int mPageCount = 5;
    public UISlicedSprite mScrollPic;
    public UISlicedSprite mScrollBg;
    /// <summary>
    /// World-space region for visible items: x from -1 up to 7 and y from -1 up to 1.
    /// </summary>
    private Rect mLimitArea = new Rect(-1f, -1f, 8f, 2f);
    private float  mScrollPosY = 0;
    private float mScaleY;
    private float mPanelWidth;
    private bool mIsFirstInit = true;
    private float mScrollBgPosY;
    public Vector4 mDragPanelRang;
    private Vector3 mDragPanelLoc;
    public UIDragPanelContents[] mDragContentAy;
    public UIDraggablePanel mDragPanel;
    public void Update()
    {
        if (mDragPanel == null)
            return;
        // mUpLimit is the smallest panel y and mDownLimit the largest. Past either limit, the
        // thumb is held at that limit's position and item visibility is left as it is.
        if (mDragPanel.transform.localPosition.y < mUpLimit)
        {
            if (mScrollPic != null && mScrollPic.enabled)
            {
                mScrollPic.cachedTransform.localPosition = new Vector3(mPanelWidth / 2f - 20f, mScrollPosY - mUpLimit / mSpacing * mScaleY, 0f);
            }
            return;
        }
        if (mDragPanel.transform.localPosition.y > mDownLimit)
        {
            if (mScrollPic != null && mScrollPic.enabled)
            {
                mScrollPic.cachedTransform.localPosition = new Vector3(mPanelWidth / 2f - 20f, mScrollPosY - mDownLimit / mSpacing * mScaleY, 0f);
            }
            return;
        }
        RangeShow();
    }
        /// <summary>
        /// 自动计算缩放
        /// </summary>
        public void AutoSet()
        {
            // The first call saves the panel's original clip range and position. Later calls
            // restore them, so each recalculation starts from the unscrolled state.
            if (mIsFirstInit)
            {
                mDragPanelRang = mDragPanel.GetComponent<UIPanel>().clipRange;
                mDragPanelLoc = mDragPanel.GetComponent<UIPanel>().transform.localPosition;
                mIsFirstInit = false;
            }
            mDragPanel.LocalPostion(mDragPanelLoc);
            mDragPanel.GetComponent<UIPanel>().clipRange = mDragPanelRang;
            mUpLimit = mDragPanel.transform.localPosition.y;
            if (mDragContentAy != null)
            {
                // The scroll range is one spacing per item beyond a page. Example: 8 items, page
                // 5, spacing 130, up limit 168 gives 168 + 130 * 3 = 558.
                mDownLimit = this.mUpLimit + this.mSpacing * (float)(this.mDragContentAy.Length - this.mPageCount);
            }
            if (this.mScrollBg != null)
            {
                // The track is 14 units wide and as tall as the clip height.
                this.mScrollBg.transform.localScale = new Vector3(14f, this.mDragPanel.GetComponent<UIPanel>().clipRange.w, 0f);
            }
            if (this.mDragPanel != null)
            {
                this.mPanelWidth = this.mDragPanel.GetComponent<UIPanel>().clipRange.z;
                // The thumb geometry is only computed when the items overflow one page.
                if (this.mDragContentAy.Length > this.mPageCount)
                {
                    // Each item gets an equal share of the track height. With a clip height of 400
                    // and 8 items, mScaleY is 50, so a 5-item page gives a thumb 250 tall.
                    this.mScaleY = this.mDragPanel.GetComponent<UIPanel>().clipRange.w / (float)this.mDragContentAy.Length;
                    this.mScrollBgPosY = this.mDragPanel.GetComponent<UIPanel>().transform.localPosition.y + this.mDragPanel.GetComponent<UIPanel>().clipRange.y;
                    // Centres the thumb on the track. Example: (400 - 250) / 2 places it 75 above
                    // the track's y.
                    this.mScrollPosY = this.mScrollBgPosY + (this.mDragPanel.GetComponent<UIPanel>().clipRange.w - this.mScaleY * (float)this.mPageCount) / 2f;
                    if (this.mScrollPic != null)
                    {
                        this.mScrollPic.transform.localScale = new Vector3(14f, this.mScaleY * (float)this.mPageCount, 0f);
                        this.mScrollPic.transform.localPosition = new Vector3(this.mPanelWidth / 2f - 20f, this.mScrollPosY, 0f);
                    }
                    if (this.mScrollBg != null)
                    {
                        this.mScrollBg.transform.localPosition = new Vector3(this.mPanelWidth / 2f - 20f, this.mScrollBgPosY, 0f);
                    }
                }
            }
        }

        /// <summary>
        /// 显示需要显示的，隐藏不需要显示的
        /// </summary>
        private void RangeShow()
        {
            if (mDragContentAy == null)
                return;
            for (int i = 0; i < mDragContentAy.Length;i++)
            {
                if (mDragContentAy[i] == null)
                    continue;
                // An item is shown only if three things hold: its world position lies in
                // mLimitArea, its drag component is enabled, and its y is below the fixed
                // threshold. Every other non-null item is deactivated.
                if (mLimitArea.Contains(mDragContentAy[i].transform.position) && mDragContentAy[i].enabled)
                {
                    if (mDragContentAy[i].transform.position.y < 0.5713031f)
                    {
                        mDragContentAy[i].gameObject.SetActive(true);
                        continue;
                    }
                }
                mDragContentAy[i].gameObject.SetActive(false);
            }

            if (mScrollPic != null && mScrollPic.enabled)
            {
                // The thumb moves mScaleY for every mSpacing of panel travel. Example: scrolling
                // 130 units moves a 50-unit share by 50.
                mScrollPic.cachedTransform.localPosition = new Vector3(mPanelWidth / 2f - 20f, mScrollPosY - mDragPanel.transform.localPosition.y / mSpacing * mScaleY, 0f);
            }
        }

        /// <summary>
        /// 从上飞入
        /// </summary>
        /// <param name="iToX">目标X坐标</param>
        /// <param name="iObj">回调受体</param>
        /// <param name="iFunName">回调函数</param>
        public void FlyIn(float iToX, GameObject iObj, String iFunName)
        {
            // Refreshes which items are active, because the loop below decides from activeSelf
            // whether an item tweens or jumps.
            RangeShow();
            // The drag panel stays disabled while the tweens are set up.
            mDragPanel.enabled = false;


            int pLength = this.mDragContentAy.Length;
            int pNum = 0;
            int pHaveIdx = 0;
            for (int i = 0; i < pLength; i++)
            {
                if (this.mDragContentAy[i].gameObject.activeSelf)
                {
                    // Each active item slides to iToX and keeps its y and z. The duration grows by
                    // 0.05 s per earlier active item, so the third active item takes 0.4 s.
                    TweenPosition.Begin(mDragContentAy[i].gameObject, 0.3f + pNum * 0.05f, new Vector3(iToX, mDragContentAy[i].transform.localPosition.y , mDragContentAy[i].transform.localPosition.z));
                    TweenPosition g = mDragContentAy[i].GetComponent<TweenPosition>();
                    g.method = UITweener.Method.EaseInOut;
                    pHaveIdx = i;
                    pNum++;
                }
                else
                {
                    // Inactive items jump straight to the target x.
                    mDragContentAy[i].LocalPostion(new Vector3(iToX, mDragContentAy[i].transform.localPosition.y, mDragContentAy[i].transform.localPosition.z));
                }
            }
            if (pNum > 0)
            {
                // The last active item has the longest tween, so its finish callback runs after
                // all the others finish.
                TweenPosition aTweenPos = mDragContentAy[pHaveIdx].GetComponent<TweenPosition>();
                aTweenPos.eventReceiver = iObj;
                aTweenPos.callWhenFinished = iFunName;
            }

            mDragPanel.enabled = true;

            // The thumb and track are re-enabled only when the list needs scrolling.
            if (mDragContentAy.Length > mPageCount)
            {
                if (mScrollPic != null)
                {
                    mScrollPic.enabled = true;
                }
                if (mScrollBg != null)
                {
                    mScrollBg.enabled = true;
                }
            }
        }

        /// <summary>
        /// Slides items in with no finish callback.
        /// </summary>
        public void FlyIn(float iToX)
        {
            FlyIn(iToX, null, string.Empty);
        }
        /// <summary>
        /// 飞出
        /// </summary>
        /// <param name="iToX">目标X坐标</param>
        /// <param name="iObj">回调受体</param>
        /// <param name="iFunName">回调函数</param>
        public void FlyOut(float iToX, GameObject iObj, String iFunName)
        {
            // Works like FlyIn, with two differences. Visibility is not refreshed first, so the
            // current active states decide which items tween. The scroll-bar sprites are left as
            // they are.
            mDragPanel.enabled = false;
            int pLength = this.mDragContentAy.Length;
            int pNum = 0;
            int pHaveIdx = 0;
            for (int i = 0; i < pLength; i++)
            {
                if (this.mDragContentAy[i].gameObject.activeSelf)
                {
                    TweenPosition.Begin(mDragContentAy[i].gameObject, 0.3f + pNum * 0.05f, new Vector3(iToX, mDragContentAy[i].transform.localPosition.y, mDragContentAy[i].transform.localPosition.z));
                    TweenPosition g = mDragContentAy[i].GetComponent<TweenPosition>();
                    g.method = UITweener.Method.EaseInOut;
                    pHaveIdx = i;
                    pNum++;
                }
                else
                {
                    mDragContentAy[i].LocalPostion(new Vector3(iToX, mDragContentAy[i].transform.localPosition.y, mDragContentAy[i].transform.localPosition.z));
                }
            }
            mDragPanel.enabled = true;

            if (pNum > 0)
            {
                TweenPosition aTweenPos = mDragContentAy[pHaveIdx].GetComponent<TweenPosition>();
                aTweenPos.eventReceiver = iObj;
                aTweenPos.callWhenFinished = iFunName;
            }

        }

        /// <summary>
        /// Slides items out with no finish callback.
        /// </summary>
        public void FlyOut(float iToX)
        {
            FlyOut(iToX, null, string.Empty);
        }
}
