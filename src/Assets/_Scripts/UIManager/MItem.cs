/*
 * Unity component holding only public per-item data (ID, index, level, flags, lobby state,
 * attached object, kind byte) with no behaviour of its own.
 */
using System;
using UnityEngine;
public class MItem : MonoBehaviour
{
    //角色ID
    public int mID = 0;
    //缩影索引
    //用来定义是那个队列的索引
    public int mIdx;
    //大于0说明被修改过
    public int mLevel = 0;
    //有些时候需要修改向上箭头
    public bool mIsBool = false;
    //回调
    public String mFuntionName;
    public eLobby mLobbyState;

    //有时会放一个物品在item中，这是个类型检查
    public object mObject;

    /// <summary>
    /// Starts false; nothing in this component sets it.
    /// </summary>
    public bool mIsChosen = false;
    //是否需要移除功能
    public bool mIsRemove = false;

    //共有别的项目都没用这个
    public Byte mKind;
}
