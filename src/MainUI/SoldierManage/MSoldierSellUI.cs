/*
 * Looks up seven info objects of the soldier sell panel, and the two mode methods show or hide all
 * of them together. Init must run before either mode is used.
 */
using UnityEngine;

public class MSoldierSellUI : MBaseUI
{
    #region Field
    GameObject mInfoFrame;
    GameObject mCoinsWord, mCoinsNum;
    GameObject mOwnWord, mOwnNum;
    GameObject mSelectWord, mSelectNum;
    #endregion

    public void Init() {
        mInfoFrame = this.FindChild("InfoFrame_1_1").gameObject;
        mCoinsWord = this.FindChild("Word_Coins").gameObject;
        mCoinsNum = this.FindChild("Word_Coins_Num").gameObject;
        mOwnWord = this.FindChild("Word_Own").gameObject;
        mOwnNum = this.FindChild("Word_Own_Num").gameObject;
        mSelectWord = this.FindChild("Word_Select").gameObject;
        mSelectNum = this.FindChild("Word_Select_Num").gameObject;
    }

    public void Free() {
        Destroy(this.gameObject);
    }

    #region Adjust Mode
    public void NormalMode()
    {
        Visible(true);
    }

    public void ChoiceMonsterMode()
    {
        Visible(false);
    }

    /// <summary>
    /// One flag is applied to all seven objects, so they are never partly shown.
    /// </summary>
    void Visible(bool iValue)
    {
        mInfoFrame.SetActive(iValue);
        mCoinsWord.SetActive(iValue);
        mCoinsNum.SetActive(iValue);
        mOwnWord.SetActive(iValue);
        mOwnNum.SetActive(iValue);
        mSelectWord.SetActive(iValue);
        mSelectNum.SetActive(iValue);
    }
    #endregion
}
