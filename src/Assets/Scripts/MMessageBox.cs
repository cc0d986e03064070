/*
 * Queues text messages and shows them one at a time in a centred IMGUI box with an "ok" button.
 * Add shows a message at once when nothing is on screen and otherwise appends it to a
 * first-in-first-out list; pressing ok loads the next queued message or hides the box. A '|' in a
 * message breaks it into lines, and the box size comes from the longest line and the line count,
 * scaled by MessageBoxConst values. The static Self points at whichever instance last ran Awake,
 * and that object survives scene loads.
 */
using UnityEngine;
using System.Collections;

public class MMessageBox : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake; callers reach the box through this reference.
    /// </summary>
    public static MMessageBox Self;

    /// <summary>
    /// True while a message is showing; Add uses it to choose between showing and queueing.
    /// </summary>
    bool bVisible;
    Rect BoxSize;
    string[] NowMemo;
    /// <summary>
    /// Pending messages in arrival order; index 0 is shown next.
    /// </summary>
    ArrayList Messages;

    void Awake()
    {
        Self = this;
        name = GetType().Name;
        DontDestroyOnLoad(this);
        bVisible = false;
        Messages = new ArrayList();
    }

    public void Add(string aMessage)
    {
        if (bVisible == false)
        {
            PrecessNowMemo(aMessage);
        }
        else
        {
            Messages.Add(aMessage);
        }
    }

    void PrecessNowMemo(string aMessage)
    {
        float BoxWidth, BoxHigh;
        // For example, "ab|cdef" gives two lines, and the width is based on the 4 characters of
        // the longest.
        NowMemo = aMessage.Split('|');
                
        float ContextWidth = 0;

        //確認有几行已獲得最長文字數
        for (int i = 0; i < NowMemo.Length; i++)
        {
            if (ContextWidth < NowMemo[i].Length)
            {
                ContextWidth = NowMemo[i].Length;
            }            
        }
        //設定框框大小
        ContextWidth *= MessageBoxConst.FontWidth * 2;
        // Keeps the box from being narrower than its button.
        ContextWidth = ContextWidth > MessageBoxConst.BtnWidth ? ContextWidth : MessageBoxConst.BtnWidth;
        BoxWidth = MessageBoxConst.MessageFrameWidth * 2 + ContextWidth;

        BoxHigh = MessageBoxConst.MessageFrameHigh * 2 +
                    NowMemo.Length * MessageBoxConst.FontHigh +
                    NowMemo.Length * MessageBoxConst.FontHighGap +
                    MessageBoxConst.BtnHigh;

        //如果字串為空
        if (NowMemo.Length == 0)
        {
            BoxHigh += MessageBoxConst.FontHigh + MessageBoxConst.FontHighGap;
        }

        // Only the size is stored here; OnGUI centres the rect every frame, so it follows screen
        // size changes.
        BoxSize = new Rect(0, 0, BoxWidth, BoxHigh);

        bVisible = true;
    }

    void OnGUI()
    {
        if (bVisible == false)
            return;

        int i;                

        Rect BoxRect = new Rect((Screen.width - BoxSize.width) / 2,
                                (Screen.height - BoxSize.height) / 2,
                                BoxSize.width, BoxSize.height);

        GUI.Box(BoxRect, string.Empty);
        
        if (NowMemo.Length > 0)
        {            
            for (i = 0; i < NowMemo.Length; i++)
            {
                GUI.Label(new Rect(BoxRect.x + MessageBoxConst.MessageFrameWidth,
                                        BoxRect.y + MessageBoxConst.MessageFrameHigh + (i * (MessageBoxConst.FontHigh + MessageBoxConst.FontHighGap)),
                                        BoxRect.width,
                                        NowMemo.Length * MessageBoxConst.FontHigh),
                                        NowMemo[i]);
            }
        }

        //設定點擊框框的按鈕        
        if (GUI.Button(new Rect(BoxRect.xMax - MessageBoxConst.MessageFrameWidth - MessageBoxConst.BtnWidth,
                                    BoxRect.yMax - MessageBoxConst.MessageFrameHigh - MessageBoxConst.BtnHigh,
                                    MessageBoxConst.BtnWidth,
                                    MessageBoxConst.BtnHigh), "ok"))
        {
            // Loads the next message in place, so the box stays visible until the queue is empty.
            if (Messages.Count != 0)
            {
                PrecessNowMemo((string)Messages[0]);
                Messages.RemoveAt(0);
            }
            else
            {
                bVisible = false;
            }
        }
    }
}
