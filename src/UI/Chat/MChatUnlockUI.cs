using UnityEngine;

/// <summary>
/// 解除封鎖名單 (聊天室的解除封鎖按鈕開啟), 每頁列出數個被封鎖的名稱
/// </summary>
public class MChatUnlockUI : MonoBehaviour
{
    private const int cPageCount = 5;               // 每頁名稱數
    public int mNowPage;                            // 目前頁數
    private GameObject[] mNameObjAy;
    private TextMesh[] mNameAy;

    public void Init()
    {
        mNameObjAy = new GameObject[cPageCount];
        mNameAy = new TextMesh[cPageCount];
        for (int i = 0; i < cPageCount; i++)
        {
            mNameObjAy[i] = this.FindChild("Name_" + i).gameObject;
            mNameAy[i] = mNameObjAy[i].GetComponent<TextMesh>("Word_Name");
            TDynamicTextManager.Self.AddFont(mNameAy[i]);
            SetBtn("Name_" + i + "/UnlockBtn", "UnlockBtnEvent").AddComponent<MItem>().mIdx = i;
        }
        SetBtn("PrevBtn", "PrevPageEvent");
        SetBtn("NextBtn", "NextPageEvent");
        SetBtn("BackBtn", "BackBtnEvent");
        gameObject.SetActive(false);
    }

    UIButtonMessage SetBtn(string iPath, string iFunction)
    {
        UIButtonMessage aBtn = this.AddComponent<UIButtonMessage>(iPath);
        aBtn.target = gameObject;
        aBtn.trigger = UIButtonMessage.Trigger.OnClick;
        aBtn.functionName = iFunction;
        return aBtn;
    }

    public void Free()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// 依目前頁數顯示封鎖名稱
    /// </summary>
    public void SetLockName()
    {
        for (int i = 0; i < cPageCount; i++)
        {
            int aIdx = mNowPage * cPageCount + i;
            bool aHave = aIdx < MChatUI.mLockFriendList.Count;
            mNameObjAy[i].SetActive(aHave);
            mNameAy[i].text = aHave ? MChatUI.mLockFriendList[aIdx].Name : string.Empty;
        }
    }

    public void ToUnlockUI()
    {
        gameObject.SetActive(true);
    }

    void UnlockBtnEvent(GameObject iObj)
    {
        TChatMgr.Self.mChatUI.DelLockFriend(mNameAy[iObj.GetComponent<MItem>().mIdx].text);
        if (mNowPage > 0 && mNowPage * cPageCount >= MChatUI.mLockFriendList.Count)
        {
            mNowPage--;
        }
        SetLockName();
    }

    void PrevPageEvent()
    {
        if (mNowPage > 0)
        {
            mNowPage--;
            SetLockName();
        }
    }

    void NextPageEvent()
    {
        if ((mNowPage + 1) * cPageCount < MChatUI.mLockFriendList.Count)
        {
            mNowPage++;
            SetLockName();
        }
    }

    void BackBtnEvent()
    {
        gameObject.SetActive(false);
    }
}
