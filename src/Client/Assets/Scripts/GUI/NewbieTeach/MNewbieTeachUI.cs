/*
 * Runs a tutorial panel in which an animated teacher avatar speaks lines of UI text, while a
 * blinking red finger, corner arrows, yellow highlight frames and dark masks point the player at
 * other UI. Init must complete first: it builds the page, teacher, text mesh and pointers, and
 * later calls depend on them. A caller sets mStep and the one-shot public flags, then runs
 * ShowTeach, which loads the current text group and shows the page either by sliding it down or by
 * placing it at once. Each tap on the teacher advances through the group, and after the last line
 * the dialogue can hide the panel and fires OnTeachFinish. Update blinks whichever pointers
 * ShowFingerEvent has armed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Most public bool flags here are consumed by the next show or mask call and then reset, so they
/// must be set again before every ShowTeach.
/// </summary>
public class MNewbieTeachUI : MBaseUI
{
    #region 教学自定义UI相关



    /// <summary>
    /// The tween that the slide-in and slide-out use to report when they finish, naming a method on
    /// this object by string.
    /// </summary>
    private TweenPosition mPageTweenPos;                                            //这个教学页的动画tweener
    private Vector3 mOriPagePos;                                                                    //这个教学页的原本位置
    private Avatar mModel;                                                                                  //教学人
    /// <summary>
    /// The SangoAvatar component on the same "Teacher" object as mModel; it plays the animations
    /// and receives taps.
    /// </summary>
    private SangoAvatar mTeacher;                                                                   //教学人NPC

    /// <summary>
    /// Rotated by SetFingerDir and blinked by Update only when ShowFingerEvent has copied a true
    /// bShowFinger into _bShowFinger.
    /// </summary>
    private UISprite mFinger;                                                                               //指出教学UI的红色指针

    private TextMesh mTeachText;                                                                //老师的话

    private UISlicedSprite mTalkFrame;                                                  //文框背景

    private UISlicedSprite mYellowFrame;

    /// <summary>
    /// Parented under MNewUserGuide.Self in Init, so sliding this page does not move it.
    /// </summary>
    private UISprite mFullScreenMask;

    /// <summary>
    /// The mask SwitchBlockade places at mMaskPos with mMaskScale; it is also parented under
    /// MNewUserGuide.Self.
    /// </summary>
    private UISprite mCustomMask;

    #endregion

    #region 控件控制字段

    //选择器变量
    public enum TeachStringAyStep
    {
        /// <summary>
        /// Each value's ordinal selects the same row in mAnimAy and mTeachTextAy, so inserting or
        /// reordering a value shifts both tables.
        /// </summary>
        PlayerName_Step_1,                                                                                                  //1步骤,给玩家自己取名字
        PlayerName_Step_2,                                                                                              //2步骤,给玩家自己取名字                                                                                          
        SelectMainSoldier,                                                                                      //3步骤,选取主角
        Lobby_WaitToBattleStep_1,                                                       //4步骤,等待出战步骤_1
        Lobby_WaitToBattleStep_2,                                                       //5步骤,等待出战步骤_2
        Lobby_WaitToBattleStep_3,                                                       //6步骤,开战步骤_3
        War_Step_1,                                                                                                                     //7步骤开战_1
        War_Step_2,                                                                                                                     //8步骤开战_2
        War_Step_3,                                                                                                                     //9步骤开战_3
        War_Step_4,                                                                                                                     //10步骤开战_4
        Reward1,                                                                                                                        //11奖励1
        Lobby_Step_Run2_1,  
        Lobby_Step_Run2_2,
        War_Step_Run2_1,
        War_Step_Run2_2,
        War_Step_Run2_3,
        Reward2,
        Lobby_R3_1,
        Lobby_R3_2,
        Lobby_R3_3,
        Lobby_R3_4,

        /// <summary>
        /// Equals the row count of both tables.
        /// </summary>
        COUNT               //文字总数为21
    }

    /// <summary>
    /// Position inside the current text group; it returns to 0 after the last line, so the next
    /// ShowTeach starts the group from its first line.
    /// </summary>
    private int mIdx;                                                                                           //交谈组的idx

    /// <summary>
    /// Passed to ToNewline each time a line is put into mTeachText.
    /// </summary>
    private int AyCount = 21;

    /// <summary>
    /// One row per TeachStringAyStep: entry k is the animation played with line k of the matching
    /// mTeachTextAy row. TouchNPCEvent indexes this row by the text position, so a row must be at
    /// least as long as its text row.
    /// </summary>
    eSangoAnim[][] mAnimAy = new eSangoAnim[][] {
        new eSangoAnim[]{ eSangoAnim.SpAtk1, eSangoAnim.Ready },                                               //PlayerName_Step_1动作组
        new eSangoAnim[]{ eSangoAnim.Weak, eSangoAnim.Ready, eSangoAnim.Weak },                                //PlayerName_Step_2动作组
        new eSangoAnim[]{ eSangoAnim.Playertouch },                                                                   //SelectMainSoldier动作组
        new eSangoAnim[]{ eSangoAnim.SpAtk1 },                                                                        //Lobby_WaitToBattleStep_1动作组
        new eSangoAnim[]{ eSangoAnim.Atk2 },                                                                        //Lobby_WaitToBattleStep_2动作组
        new eSangoAnim[]{ eSangoAnim.Atk2 },                                                                        //Lobby_WaitToBattleStep_3动作组
        new eSangoAnim[]{ eSangoAnim.Ready, eSangoAnim.Ready},                                                                       //War_Step_1动作组
        new eSangoAnim[]{ eSangoAnim.Atk1, eSangoAnim.SpAtk1 },                                                                       //War_Step_2动作组
        new eSangoAnim[]{ eSangoAnim.Atk2 },                                                                       //War_Step_3动作组
        new eSangoAnim[]{ eSangoAnim.SpAtk1 },                                                                       //War_Step_4动作组
        new eSangoAnim[]{ eSangoAnim.Playertouch },                                                                                    //Reward1动作组
        new eSangoAnim[]{ eSangoAnim.Playertouch },
        new eSangoAnim[]{ eSangoAnim.SpAtk1 },                                                                       
        new eSangoAnim[]{ eSangoAnim.Atk2 },                                                                        
        new eSangoAnim[]{ eSangoAnim.Hited },                                                                        
        new eSangoAnim[]{ eSangoAnim.SpAtk1 },                                                                       
        new eSangoAnim[]{ eSangoAnim.Atk2 },                                                                       
        new eSangoAnim[]{ eSangoAnim.Ready },                                                                       
        new eSangoAnim[]{ eSangoAnim.Playertouch },                                                                       
        new eSangoAnim[]{ eSangoAnim.SpAtk1, eSangoAnim.Weak },                                                                       
        new eSangoAnim[]{ eSangoAnim.Playertouch }                                                                       
};

    /// <summary>
    /// UI text ids looked up through TUITextManager.GetUIText, one row per step. The number of
    /// entries in a row is the number of taps needed to finish that step.
    /// </summary>
    private int[][] mTeachTextAy = new int[][]                                                                                      //文字组类型
{
    new int[]{ 235048 , 235049 },


    new int[]{ 235050 , 235051 , 235052 },


    new int[]{ 235053 },


    new int[]{ 235054 },


    new int[]{ 235055 },


    new int[]{ 235056 },


    new int[]{ 235057 , 235058 },


    new int[]{ 235059 , 235060 },


    new int[]{ 235061 },


    new int[]{ 235062 },


    new int[]{ 235063 },


    new int[]{ 235064 },


    new int[]{ 235065 },


    new int[]{ 235066 },


    new int[]{ 235067 },


    new int[]{ 235068 },


    new int[]{ 235069 },


    new int[]{ 235071 },


    new int[]{ 235072 },


    new int[]{ 235073 , 235075 },


    new int[]{ 235076 },
};
    /// <summary>
    /// Filled from the tables by SetTeacherText; before that, SetTeacherAnim falls back to row 0.
    /// </summary>
    private eSangoAnim[] mCurAnimAy;                                                                                                                                        //当前动作组
    private int[] mCurTeachTextAy;                                                                                                                                      //当前对话样本内容组
    /// <summary>
    /// Only picks the rows; the shown text changes at the next ShowTeach.
    /// </summary>
    public TeachStringAyStep mStep
    {
        get
        {
            return _step;
        }
        set
        {
            _step = value;
        }
    }                                                                                               //步骤字段
    private TeachStringAyStep _step;                                                                                                                            //步骤设置字段

    /// <summary>
    /// Countdown in seconds until the next blink toggle; because it is reset to 0.4 after each
    /// toggle, a full on-off cycle takes 0.8 seconds.
    /// </summary>
    private float mFingerShineTime = 0.4f;                                                                          //红色指针闪烁参照时间计时器
    /// <summary>
    /// Gates Update: while false, nothing blinks and the countdown stops.
    /// </summary>
    private bool bClose = true; 

    //指出教学UI的红色指针 方向选择之间的关系

    public bool bShowFinger;                                                                                                                //显示红色指针，但在下一次调用Show面板接口时，红色指针将关闭

    //红色指针方向枚举
    public enum FingerDir
    {
        /// <summary>
        /// SetFingerDir multiplies the ordinal by 90, so these map to 0, 90, 180 and 270 degrees
        /// about Z.
        /// </summary>
        FingerLeft,
        FingerDown,
        FingerRight,
        FingerUp
    }
    /// <summary>
    /// Setting this turns the finger immediately; the order of the enum values fixes the angles.
    /// </summary>
    public FingerDir mFingerDir
    {
        get
        {
            return _FingerDir;
        }
        set
        {
            _FingerDir = value;
            SetFingerDir();
        }
    }                                                                                       //红色指针的方向接口
    
    private FingerDir _FingerDir;



    //指出UICONFIG指定UI的Allow
    public bool bShowYellowFrame;
    /// <summary>
    /// Arrow index read by ShowNoviceTeachWithoutAnim and then reset to -1; valid indices are 0 to
    /// 3, matching Arrow_1 to Arrow_4.
    /// </summary>
    public int ShowAllowIdx = -1;
    private UISprite[] Allow;
    public Vector3 mAllowPos;
    /// <summary>
    /// Index of the arrow actually shown, or -1; Update blinks only this arrow.
    /// </summary>
    private int _ShowAllowIdx = -1;


    //教学结束回调
    public delegate void FinishFunc();
    /// <summary>
    /// Invoked each time a text group finishes, whether or not the panel hides.
    /// </summary>
    public FinishFunc OnTeachFinish = null;

    //该面板是否使用Zoom=1关闭动画
    public bool bUnShowWhenFinish;
    /// <summary>
    /// ShowTeach slides the page in when true; when false it places the page directly.
    /// </summary>
    public bool bShowAnimUse = true;
    public bool bUnShowAnimUse = true;
    /// <summary>
    /// When false, ShowTeach hides the teacher and speech frame for one showing, and the flag
    /// resets to true.
    /// </summary>
    public bool bShowTeacher = true;
    /// <summary>
    /// One-shot: makes the next direct show enlarge the teacher collider to 2000 x 2000 instead of
    /// 100 x 180.
    /// </summary>
    public bool bUseTeacherFullMask;

    /// <summary>
    /// Final page position used only by the direct show path.
    /// </summary>
    public Vector3 mShowPos;

    /// <summary>
    /// Position and scale applied to mCustomMask when SwitchBlockade shows it.
    /// </summary>
    public Vector3 mMaskPos = Vector3.zero;
    public Vector3 mMaskScale = Vector3.one;

    public Rect MaskRect;

    //是否使用其他全屏蒙版
    public bool bShowMask;
    /// <summary>
    /// One-shot choice made by SwitchBlockade(true): the full-screen mask instead of the custom
    /// mask.
    /// </summary>
    public bool bMaskFullScreen;


    //高级新手教学使用选择外边框
    private bool bSmallFrameShow;
    /// <summary>
    /// Five talk frames with five labels and four yellow frames, created by CreateSmallTalkFrame,
    /// placed by SetSmallTalkFrame and destroyed by FreeSmallTalkFrame, in that order.
    /// </summary>
    private UISlicedSprite[] SmallTalkFrame;
    private TextMesh[] SmallTalkFrameText;
    private UISlicedSprite[] SmallYellowFrame;
    #endregion

    #region 加载当前页方法

    //读UI对话
    public System.Collections.IEnumerator Init()
    {
        // The object is activated before any lookup, so that the children can be found and the
        // coroutine can run.
        gameObject.SetActive(true);                                                                                                                             //先行设置激活
        // Starts at the hidden position above the screen, the same point the slide-in starts from
        // and the slide-out returns to.
        transform.localPosition = new Vector3(-15f, 900f, -700f);
        mOriPagePos = transform.localPosition;                                                                                                  //记录原始位置
        // Created disabled so the page does not move until a show call begins a tween.
        mPageTweenPos = this.AddComponent<TweenPosition>();                                                                          //赋tweener
        mPageTweenPos.enabled = false;                                                                                                                  //此时禁止tweener
        mPageTweenPos.method = UITweener.Method.Linear; 

        this.FindChild("Dress").gameObject.SetActive(false);
        this.FindChild("TeachBgFrame").gameObject.SetActive(false);
        
        // Allow[i] holds Arrow_(i+1), so ShowAllow's index 0 to 3 selects Arrow_1 to Arrow_4.
        Allow = new UISprite[4];
        for (int i = 0; i < 4; ++i)
        {
            Allow[i] = this.GetComponent<UISprite>("Arrow_" + (i + 1));
            Allow[i].transform.localPosition = Vector3.zero;
            Allow[i].gameObject.SetActive(false);
        }

        mYellowFrame = this.GetComponent<UISlicedSprite>("YellowFrame");
        mYellowFrame.transform.localScale = new Vector3(100f, 100f, 1f);
        mYellowFrame.transform.localPosition = Vector3.zero;
        mYellowFrame.gameObject.SetActive(false);

        // The masks are moved under MNewUserGuide.Self, so they stay in place while this page
        // slides.
        mCustomMask = this.GetComponent<UISprite>("BlackBg");
        mCustomMask.transform.parent = MNewUserGuide.Self.transform;
        mCustomMask.gameObject.SetActive(false);

        mFullScreenMask = this.GetComponent<UISprite>("BlackBg2");
        mFullScreenMask.transform.parent = MNewUserGuide.Self.transform;
        mFullScreenMask.transform.localScale = new Vector3(704f, 1312f, 1f);
        mFullScreenMask.transform.localPosition = new Vector3(0.05207062f, 9.7034f, -450f);
        mFullScreenMask.gameObject.SetActive(false);



        // The main speech frame; CreateSmallTalkFrame clones it, so it must exist first.
        mTalkFrame = this.GetComponent<UISlicedSprite>("TalkFrame");
        mTalkFrame.transform.localScale = new Vector3(419f, 245f, 1);
        mTalkFrame.transform.localPosition = new Vector3(114.3f, -29.4f, 0);

        mFinger = this.GetComponent<UISprite>("RedArrow");
        mFinger.transform.localPosition = new Vector3(-250.4943f, 50.47525f, 0);
        mFinger.transform.rotation = Quaternion.identity;
        mFinger.gameObject.SetActive(false);



        //文字
        GameObject seed = UnityEngine.Resources.Load("TextMesh/Text") as GameObject;
        // Creates the speech text from the "TextMesh/Text" prefab and registers its font with
        // TDynamicTextManager.
        GameObject Width = (GameObject)GameObject.Instantiate(seed);
        Width.transform.parent = this.transform;
        Width.transform.localPosition = new Vector3(-25f, 68.8f, -140);
        Width.transform.localScale = new Vector3(1f, 1f, 1f);
        mTeachText = Width.GetComponent<TextMesh>();
        mTeachText.text = string.Empty;
        TDynamicTextManager.Self.AddFont(mTeachText);
        mTeachText.characterSize = 10;
        mTeachText.fontSize = 30;

        ///////////////////////////////////////////////////////新手指导专用////////////////////////////////////////////////////////

        mModel = new GameObject("Teacher").AddComponent<Avatar>();
        // The teacher needs a collider and a UIEventListener so that taps reach TouchNPCEvent.
        mTeacher = mModel.AddComponent<SangoAvatar>();
        mTeacher.transform.parent = transform;
        mTeacher.gameObject.SetActive(true);
        mTeacher.transform.localPosition = new Vector3(-162.09f, -140.3599f, 15.7066f);
        mTeacher.transform.rotation = new Quaternion(0, 180, 0, 1);
        mTeacher.transform.localScale = new Vector3(2f, 2f, 2f); 
        // Default tap area 100 x 180 x 100, raised 90 units to cover the model; show paths may
        // enlarge it to 2000 x 2000 so that a tap almost anywhere over it advances the dialogue.
        BoxCollider teacherCollider = mTeacher.AddComponent<BoxCollider>();
        teacherCollider.center = new Vector3(0f, 90f, -15f);
        teacherCollider.size = new Vector3(100, 180, 100);

        UIEventListener iUIEventListener = mTeacher.AddComponent<UIEventListener>();                            //按下老师后显示第二个对话

        iUIEventListener.onClick += TouchNPCEvent;

        // Waits for the teacher's first line and animation before the battle UI task starts.
        yield return MGameSys.DoStartCoroutine(SetTeacherAnim());                                                                                   //设置老师动作和动作表相关对话

        yield return MGameSys.DoStartCoroutine(TNewbieBattleManager.LoadNewbieBattleUITask());                              //调用战斗伤势UI加载任务，但并不是指出Allow相关UI
    }

    public void Free()
    {
        // Destroys the page and the teacher object, then clears both avatar references.
        Destroy(gameObject);
        Destroy(mTeacher.gameObject);
        mTeacher = null;
        mModel = null;
    }

    #endregion

    #region AllowUI相关方法

    //在指定UI的指定角位置显示小箭头
    public void ShowAllow(int _i)
    {
        // Any _i outside 0 to 3, such as -1, hides all four arrows and leaves _ShowAllowIdx at -1,
        // which stops the arrow blink in Update.
        _ShowAllowIdx = -1;

        for (int i = 0; i < 4; ++i)
        {
            if (i == _i)
            {
                // The chosen arrow is placed at mAllowPos, which must be set before the call.
                Allow[i].gameObject.LocalPostion(mAllowPos);
                Allow[i].gameObject.SetActive(true);
                _ShowAllowIdx = i;
            }
            else
            {
                Allow[i].gameObject.SetActive(false);
            }
        }
    }

    #endregion

    #region 创建关闭高级教学博尔外边框

    //创建选中小框
    public System.Collections.IEnumerator CreateSmallTalkFrame()
    {
        // Builds only when the arrays were never made or after FreeSmallTalkFrame nulled their
        // entries, so repeated calls do not stack copies.
        if(SmallTalkFrame == null || SmallTalkFrame[0] == null)
        {
            SmallTalkFrame = new UISlicedSprite[5];
            SmallTalkFrameText = new TextMesh[5];
            SmallYellowFrame = new UISlicedSprite[4];
            for (int i = 0; i < 5; ++i)
            {
                // Clones of mTalkFrame, mTeachText and mYellowFrame, so Init must have run; each
                // starts hidden at the origin.
                SmallTalkFrame[i] = GBuild.BuildGameObject(mTalkFrame.gameObject).GetComponent<UISlicedSprite>();
                gameObject.AddChild(SmallTalkFrame[i].gameObject);
                SmallTalkFrame[i].name = "STalk" + i.ToString();
                SmallTalkFrame[i].transform.parent = this.transform;
                SmallTalkFrame[i].transform.localPosition = Vector3.zero;
                SmallTalkFrame[i].transform.localScale = new Vector3(100f, 100f, 1f);
                SmallTalkFrame[i].gameObject.SetActive(false);
 
                SmallTalkFrameText[i] = GBuild.BuildGameObject(mTeachText.gameObject).GetComponent<TextMesh>();
                gameObject.AddChild(SmallTalkFrameText[i].gameObject);
                SmallTalkFrameText[i].name = "STalkText" + i.ToString();
                SmallTalkFrameText[i].transform.parent = this.transform;
                SmallTalkFrameText[i].transform.localPosition = Vector3.zero;
                SmallTalkFrameText[i].transform.localScale = Vector3.one;
                SmallTalkFrameText[i].gameObject.SetActive(false);

                // There are five talk frames and labels but only four yellow frames, so the fifth
                // pass skips this block.
                if (i < 4)
                {
                    SmallYellowFrame[i] = GBuild.BuildGameObject(mYellowFrame.gameObject).GetComponent<UISlicedSprite>();
                    SmallYellowFrame[i].name = "SmallYellow" + i.ToString();
                    SmallYellowFrame[i].transform.parent = this.transform;
                    SmallYellowFrame[i].transform.localPosition = Vector3.zero;
                    SmallYellowFrame[i].transform.localScale = new Vector3(100f, 100f, 1f);
                    SmallYellowFrame[i].gameObject.SetActive(false);
                }
                
            }
        }
        // Yields once so callers can wait on it as a coroutine.
        yield return true;
    }

    public System.Collections.IEnumerator SetSmallTalkFrame()                       //设置好每个小框的位置之后隐藏
    {
        // Does nothing if CreateSmallTalkFrame has not run; otherwise each entry must be non-null
        // here.
        if (SmallTalkFrame != null)
        {


            // Fixed layout: frames 0, 1 and 4 are rotated 270 degrees and frames 2 and 3 are
            // rotated 90 degrees, each beside its label.
            SmallTalkFrame[0].gameObject.LocalPostion(new Vector3(-81f, 556f, 0f));
            SmallTalkFrame[0].gameObject.transform.localEulerAngles = new Vector3(0f,0f,270f);
            SmallTalkFrame[0].gameObject.SetActive(true);

            SmallTalkFrame[1].gameObject.LocalPostion(new Vector3(178f, 556f, 0f));
            SmallTalkFrame[1].gameObject.transform.localEulerAngles = new Vector3(0f, 0f, 270f);
            SmallTalkFrame[1].gameObject.SetActive(true);

            SmallTalkFrame[2].gameObject.LocalPostion(new Vector3(-219f, 390f, 0f));
            SmallTalkFrame[2].gameObject.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
            SmallTalkFrame[2].gameObject.SetActive(true);

            SmallTalkFrame[3].gameObject.LocalPostion(new Vector3(161f, 390f, 0f));
            SmallTalkFrame[3].gameObject.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
            SmallTalkFrame[3].gameObject.SetActive(true);

            SmallTalkFrame[4].gameObject.LocalPostion(new Vector3(2f, 178f, 0f));
            SmallTalkFrame[4].gameObject.transform.localEulerAngles = new Vector3(0f, 0f, 270f);
            SmallTalkFrame[4].gameObject.SetActive(true);



            SmallTalkFrameText[0].gameObject.LocalPostion(new Vector3(-197f, 560f, -10f));
            SmallTalkFrameText[1].gameObject.LocalPostion(new Vector3(57f, 560f, -10f));
            SmallTalkFrameText[2].gameObject.LocalPostion(new Vector3(-218f, 427f, -10f));
            SmallTalkFrameText[3].gameObject.LocalPostion(new Vector3(189f, 427f, -10f));
            SmallTalkFrameText[4].gameObject.LocalPostion(new Vector3(-118f, 181f, -10f));

            // Fixed labels set straight into the text, not looked up as UI text ids.
            SmallTalkFrameText[0].text = "GetGold";
            SmallTalkFrameText[1].text = "SoldierNum";
            SmallTalkFrameText[2].text = "MySoldier";
            SmallTalkFrameText[3].text = "Other";
            SmallTalkFrameText[4].text = "Hp";
            SmallTalkFrameText[0].gameObject.SetActive(true);
            SmallTalkFrameText[1].gameObject.SetActive(true);
            SmallTalkFrameText[2].gameObject.SetActive(true);
            SmallTalkFrameText[3].gameObject.SetActive(true);
            SmallTalkFrameText[4].gameObject.SetActive(true);



            SmallYellowFrame[0].gameObject.LocalPostion(new Vector3(-133f, 623f, 0f));
            SmallYellowFrame[0].gameObject.LocalScale(new Vector3(97f, 55f, 1f));
            SmallYellowFrame[0].gameObject.SetActive(true);

            SmallYellowFrame[1].gameObject.LocalPostion(new Vector3(125f, 623f, 0f));
            SmallYellowFrame[1].gameObject.LocalScale(new Vector3(111f, 55f, 1f));
            SmallYellowFrame[1].gameObject.SetActive(true);

            SmallYellowFrame[2].gameObject.LocalPostion(new Vector3(-51f, 291f, 0f));
            SmallYellowFrame[2].gameObject.LocalScale(new Vector3(543f, 117f, 1f));
            SmallYellowFrame[2].gameObject.SetActive(true);

            SmallYellowFrame[3].gameObject.LocalPostion(new Vector3(270f, 291f, 0f));
            SmallYellowFrame[3].gameObject.LocalScale(new Vector3(117f, 117f, 1f));
            SmallYellowFrame[3].gameObject.SetActive(true);
            // Turns on the yellow-frame blink in Update and makes ShowFingerEvent keep blinking
            // enabled.
            bSmallFrameShow = true;
        }

        yield return true;
    }

    //关闭选中小框
    public System.Collections.IEnumerator FreeSmallTalkFrame()
    {
        // Indexes the arrays directly, so CreateSmallTalkFrame must have run first; the null
        // checks make a second call harmless.
        for (int i = 0; i < 5; ++i)
        {
            if (SmallTalkFrame[i] != null)
            {
                SmallTalkFrame[i].gameObject.SetActive(false);
                Destroy(SmallTalkFrame[i].gameObject);
                SmallTalkFrame[i] = null;
            }
            if (SmallTalkFrameText[i] != null)
            {
                SmallTalkFrameText[i].gameObject.SetActive(false);
                Destroy(SmallTalkFrameText[i].gameObject);
                SmallTalkFrameText[i] = null;
            }
            if (i < 4 && SmallYellowFrame[i] != null)
            {
                SmallYellowFrame[i].gameObject.SetActive(false);
                Destroy(SmallYellowFrame[i].gameObject);
                SmallYellowFrame[i] = null;
            }
       }
        // Cleared so Update stops touching the yellow frames, which are now null.
        bSmallFrameShow = false;
        yield return true;
    }


    #endregion
    #region 老师专用方法

    //为先行完成名字的WindowController准备的内容显示（使用时必须先调用Init()）
    private System.Collections.IEnumerator SetTeacherText()
    {
        // The current step picks both rows; mIdx then picks the line inside the text row.
        mCurAnimAy = mAnimAy[(int)_step];
        mCurTeachTextAy = mTeachTextAy[(int)_step];

        // The text is passed through ToNewline and then wrapped with the color "#000000".
        mTeachText.text = TUITextManager.Self.GetUIText(mCurTeachTextAy[mIdx]).ToNewline(AyCount).ToHtmlColor("#000000");
        yield return true;
    }
    //设置老师动作和动作表相关对话
    private System.Collections.IEnumerator SetTeacherAnim()
    {
        int aIdx = 0;
        if (mCurTeachTextAy == null)                                    //如果该字段为空，则置入第一组字段
        {
            mCurTeachTextAy = mTeachTextAy[0];
        }
        if (mCurAnimAy == null)                                           //如果该字段为空，则置入第一组字段
        {
            mCurAnimAy = mAnimAy[0];
        }
        // Uses row 0 when SetTeacherText has not run yet, as happens during Init.
        mTeachText.text = TUITextManager.Self.GetUIText(mCurTeachTextAy[aIdx]).ToNewline(AyCount).ToHtmlColor("#000000");

        //为老师设置NPCID
        yield return MGameSys.DoStartCoroutine(mTeacher.SetNPCID(63));

        //为老师设置动作
        yield return MGameSys.DoStartCoroutine(mTeacher.PlayAnim(eSangoAnim.Idle));
        // Idle plays first, then the first animation of the group.
        yield return MGameSys.DoStartCoroutine(mTeacher.PlayAnim(mCurAnimAy[aIdx]));
    }

    //将当前窗口显示出来
    public System.Collections.IEnumerator ShowTeach()
    {
        // The text must be loaded before any show path makes the speech frame visible.
        yield return MGameSys.DoStartCoroutine(SetTeacherText());                                       //先载入老师的话

            // A hidden teacher forces the direct path even when bShowAnimUse is true.
            if (!bShowTeacher)
        {
            yield return MGameSys.DoStartCoroutine(ShowNoviceTeachWithoutAnim());                       //关闭老师动画
        } 
        else if (bShowAnimUse)
        {
            yield return MGameSys.DoStartCoroutine(ShowNoviceTeach());                                      //开启页面滑动动画
        }
        else
        {
            yield return MGameSys.DoStartCoroutine(ShowNoviceTeachWithoutAnim());                       //关闭页面滑动动画
        }



    }


    public System.Collections.IEnumerator ShowNoviceTeachWithoutAnim()
    {
        // Suspends once before doing any work.
        yield return true;

        gameObject.SetActive(true);                                                                                                         //将该窗口设置成激活状态
        if (bShowTeacher)
        {
            mTeachText.gameObject.SetActive(true);
            mTalkFrame.gameObject.SetActive(true);
            
            mTeacher.gameObject.SetActive(true);

            // Enlarges the tap area only for this showing and then clears the flag; otherwise it
            // restores the default size.
            if (bUseTeacherFullMask)
            {
                mTeacher.gameObject.GetComponent<BoxCollider>().size = new Vector3(2000, 2000, 100);
                bUseTeacherFullMask = false;
            }
            else
            {
                mTeacher.gameObject.GetComponent<BoxCollider>().size = new Vector3(100, 180, 100);
            }
        }
        else
        {
            mTeachText.gameObject.SetActive(false);
            mTalkFrame.gameObject.SetActive(false);

            mTeacher.gameObject.SetActive(false);
            // Restores the default so the teacher is hidden for one showing only.
            bShowTeacher = true;
        }



        // Unlike the slide path, this places the page at mShowPos at once.
        transform.localPosition = mShowPos;                 //old y = -280
        // Shows the requested arrow, then resets the request; ShowFingerEvent runs at once because
        // no tween finish is awaited.
        ShowAllow(ShowAllowIdx);
        ShowAllowIdx = -1;
        ShowFingerEvent();

        // Consumes bShowMask: true shows a mask once, false hides both masks.
        if (bShowMask)
        {
            SwitchBlockade(true);
            bShowMask = false;
        }
        else
        {
            SwitchBlockade(false);
        }
    }


    //显示页面
    public System.Collections.IEnumerator ShowNoviceTeach()
    {
        // Suspends once before doing any work.
        yield return true;

        gameObject.SetActive(true);                                                                                                         //将该窗口设置成激活状态
        mTeacher.gameObject.SetActive(true);
        mTeacher.gameObject.GetComponent<BoxCollider>().size = new Vector3(2000, 2000, 100);                                        //扩大老师碰撞箱
        // Jumps to the hidden position and slides down to y -280 over 0.7 seconds; the finger
        // flags take effect only when the slide ends, through ShowFingerEvent.
        transform.localPosition = new Vector3(-15f, 900f, -700f);
        TweenPosition.Begin(gameObject, 0.7f, new Vector3(-15f, -280f, -700));                 //old y = -280

        // The finish handler is named as a string and looked up on eventReceiver, so renaming
        // ShowFingerEvent breaks it silently.
        mPageTweenPos.callWhenFinished = "ShowFingerEvent";
        mPageTweenPos.eventReceiver = gameObject;

        if (bShowMask)
        {
            SwitchBlockade(true);
            bShowMask = false;
        }
        else
        {
            SwitchBlockade(false);
        }
    }




    /// <summary>
    /// Slides from wherever the page is to iPageTargetPos; unlike the coroutine version it neither
    /// resets the start position nor changes the collider.
    /// </summary>
    public void ShowNoviceTeach(Vector3 iPageTargetPos)
    {
        gameObject.SetActive(true);                                                                                                         //将该窗口设置成激活状态
        mTeacher.gameObject.SetActive(true);
        TweenPosition.Begin(gameObject, 0.7f, iPageTargetPos);




        mPageTweenPos.callWhenFinished = "ShowFingerEvent";
        mPageTweenPos.eventReceiver = gameObject;


        if (bShowMask)
        {
            SwitchBlockade(true);
            bShowMask = false;
        }
        else
        {
            SwitchBlockade(false);
        }
    }
    /// <summary>
    /// Slides the page back up and destroys it through TNoviceTeachManager.Free once the tween
    /// ends.
    /// </summary>
    public void UnShowNoviceTeach()
    {
        mFinger.gameObject.SetActive(false);
        TweenPosition.Begin(gameObject, 0.7f, new Vector3(-15f, 900f, -700));             //old y = 900f
        mPageTweenPos.callWhenFinished = "CloseTeachPageEvent";
        mPageTweenPos.eventReceiver = gameObject;
        mFinger.gameObject.SetActive(false);
        SwitchBlockade(false);
        // Stops all blinking while the page leaves.
        bClose = false;
    }

    /// <summary>
    /// Hides the page at once; TNoviceTeachManager.Free is not called on this path.
    /// </summary>
    public void UnShowNoviceTeachWithoutAnim()
    {

        mFinger.gameObject.SetActive(false);
        gameObject.SetActive(false);
        SwitchBlockade(false);
        bClose = false;
    }

    /// <summary>
    /// Runs from the slide-out tween's string callback.
    /// </summary>
    private void CloseTeachPageEvent()
    {
        StartCoroutine(TNoviceTeachManager.Free());
    }

    private void ShowFingerEvent()
    {

        // Copies the request into _bShowFinger, the value Update reads, and then clears
        // bShowFinger so the finger appears for this showing only.
        _bShowFinger = bShowFinger;
        if (bShowFinger)
        {
            mFinger.gameObject.SetActive(true);
            bClose = true;
            bShowFinger = false;
        }
        else
        {
            mFinger.gameObject.SetActive(false);
            bClose = false;
        }
        // Small frames or an active arrow keep blinking on even when no finger is requested.
        if (bSmallFrameShow)
        {
            bClose = true;
        }

        if (_ShowAllowIdx != -1)
        {
            bClose = true;
        }
    }

    //位置偏移，被使用的地方太少，游戏中改为修改父节点坐标
    public void SetFingerPos(Vector3 iPos)
    {
         // Moves only the finger, relative to its parent.
         mFinger.gameObject.LocalPostion(iPos);
    }

    /// <summary>
    /// Snapshot of bShowFinger taken by ShowFingerEvent; Update blinks the finger only while this
    /// is true.
    /// </summary>
    private bool _bShowFinger;




    #endregion



    #region 事件方法相关

    //红色指针方向设置

    private void SetFingerDir()
    {
        // For example, FingerUp has ordinal 3, giving 3 * 90 = 270 degrees.
        int zAngle = (int)_FingerDir * 90;
        mFinger.gameObject.transform.localEulerAngles = new Vector3(0, 0, zAngle);
    }

    //触碰老师切换对话
    private void TouchNPCEvent(GameObject iObj)
    {

        mIdx++;

        
        if(mIdx >= mCurTeachTextAy.Length)
        {
            mIdx = 0;
            
            // Hiding happens only when bUnShowWhenFinish is set, with or without the slide
            // depending on bUnShowAnimUse.
            if(bUnShowWhenFinish)
            {
                if(bUnShowAnimUse)
                {
                    UnShowNoviceTeach();
                }
                else
                {
                    UnShowNoviceTeachWithoutAnim();
                }
                
            }
            // The callback stays assigned, so it runs again when a later group finishes unless the
            // caller clears it.
            if(OnTeachFinish != null)
            {
                OnTeachFinish();
            }
            // Restores the normal tap area after any full-screen enlargement.
            mTeacher.gameObject.GetComponent<BoxCollider>().size = new Vector3(100, 180, 100);
            return;
        }
        // Line mIdx and animation mIdx of the current rows are shown together.
        mTeachText.text = TUITextManager.Self.GetUIText(mCurTeachTextAy[mIdx]).ToNewline(AyCount).ToHtmlColor("#000000");
        StartCoroutine(mTeacher.PlayAnim(mCurAnimAy[mIdx]));
    }

    //开启关闭蒙版方法
    public void SwitchBlockade(bool iSwitch)
    {
        // Showing picks exactly one mask; hiding turns both off.
        if(iSwitch)
        {
            // Consumes bMaskFullScreen, so the next call falls back to the custom mask.
            if (bMaskFullScreen)//Castle HP为大的情况
            {
                this.mFullScreenMask.gameObject.SetActive(iSwitch);
                this.mCustomMask.gameObject.SetActive(!iSwitch);
                bMaskFullScreen = false;
            }
            else
            {
                this.mFullScreenMask.gameObject.SetActive(!iSwitch);
                this.mCustomMask.gameObject.SetActive(iSwitch);
                this.mCustomMask.LocalPostion(mMaskPos);
                this.mCustomMask.LocalScale(mMaskScale);
            }

        }
        else
        {
            // iSwitch is false here, so both masks turn off.
            this.mFullScreenMask.gameObject.SetActive(iSwitch);
            this.mCustomMask.gameObject.SetActive(iSwitch);

        }

    }

    #endregion


    #region 闪烁系列方法



    /// <summary>
    /// Every 0.4 seconds this toggles each armed pointer: the finger, all four small yellow frames
    /// and the active arrow.
    /// </summary>
    void Update()
    {
        // The countdown runs only while bClose is true, which ShowFingerEvent sets.
        if(!bClose)
        {
            return;
        }
        // Counts down by frame time; the toggles below run once each time it reaches zero.
        this.mFingerShineTime -= Time.deltaTime;
        if(this.mFingerShineTime <=0)
        {
            if (mFinger != null)
            {
                // The finger blinks only when it was requested for this showing.
                if (_bShowFinger)
                {
                    if (mFinger.gameObject.activeSelf)
                    {
                        mFinger.gameObject.SetActive(false);
                    }
                    else
                    {
                        mFinger.gameObject.SetActive(true);
                    }
                }
            }
            // bSmallFrameShow is false after FreeSmallTalkFrame, so the nulled entries are never
            // read.
            if (SmallYellowFrame != null)
            {
                if (bSmallFrameShow)
                {
                    for(int i = 0; i < 4; ++i)
                    {
                        if (SmallYellowFrame[i].gameObject.activeSelf)
                        {
                            SmallYellowFrame[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            SmallYellowFrame[i].gameObject.SetActive(true);
                        }
                    }
                    
                }
            }

            // -1 means no arrow is shown; the index check keeps the array access in range.
            if (_ShowAllowIdx != -1 && Allow[_ShowAllowIdx] != null)
            {
                if (Allow[_ShowAllowIdx].gameObject.activeSelf)
                {
                    Allow[_ShowAllowIdx].gameObject.SetActive(false);
                }
                else
                {
                    Allow[_ShowAllowIdx].gameObject.SetActive(true);
                }
            }

            

            // Resetting to a fixed value, rather than adding it to the overshoot, lets the blink
            // drift slightly with frame time.
            mFingerShineTime = 0.4f;
        }

        
    }

    #endregion
}
