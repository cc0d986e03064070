/*
 * Builds and shows the VIP information list inside a clipped, scrollable frame. Init clones the
 * VIP_1 entry into a new VIP_0 entry and then fills the info and list texts for levels 0 to 10
 * from consecutive text IDs. StoreToVipInfo opens the panel with a back button, and VipInfoToStore
 * returns to the store panel.
 */
using UnityEngine;

public class MVipInfoUI : MBaseUI
{

    public MVipInfoUI()
    {
    }

    public void Init()
    {
        TextMesh aTMText = this.GetComponent<TextMesh>("Word_Title");
        TDynamicTextManager.Self.AddFont(aTMText);
        aTMText.text = TUITextManager.Self.GetUIText(0x30d64);
        int aNum = 10;
        BoxCollider aBoxC = this.FindChild("Frame/Frame").GetComponent<BoxCollider>();
        // The collider is enlarged and moved down so that it covers the whole tall list of
        // entries.
        aBoxC.center = new Vector3(0f, -1230f, 0f);
        aBoxC.size = new Vector3(600f, 3612.57f, 1f);
        // The loop runs 11 times, for i from 0 to 10, so the children VIP_1 to VIP_10 must already
        // exist in the bundle.
        for (int i = 0; i <= aNum; i++)
        {
            GameObject aObj;
            if (i == 0)
            {
                aObj = GBuild.BuildGameObject(this.FindChild("Frame/Frame/VIP_1").gameObject);
                aObj.transform.parent = aBoxC.transform;
                aObj.name = "VIP_0";
                aObj.LocalScale(Vector3.one);
                aObj.LocalPostion(new Vector3(2.762842f, 402.03418f, -100.3093f));
                aObj.GetComponent<UILabel>("Word_Vip").text = "VIP0";
            }
            else
            {
                aObj = this.FindChild("Frame/Frame/VIP_" + i).gameObject;
            }

            // Entry i reads text IDs 0x281f + i and 0x282a + i; for example, i = 3 reads 0x2822
            // and 0x282d.
            aObj.GetComponent<UILabel>("Word_Info").text = TUITextManager.Self.GetUIText(0x281f + i);
            aObj.GetComponent<UILabel>("Word_List").text = TUITextManager.Self.GetUIText(0x282a + i);
        }
        this.FindChild("Frame").gameObject.LocalPostion(new Vector3(-2.7624f, -402.1836f, 100.2931f));
        // NGUI's clipRange is (center x, center y, width, height), so the visible area is 600 by
        // 450 and centered at y = 345.
        this.FindChild("Frame").gameObject.GetComponent<UIPanel>().clipRange = new Vector4(0f, 345f, 600f, 450f);
    }

    public void Free()
    {
        Destroy(base.gameObject);
    }

    public void StoreToVipInfo()
    {
        TMainUIManger.Self.mUI.mNowUI = this;
        this.Show();
        string aString = TUITextManager.Self.GetUIText(0x279c);
        // The back button calls VipInfoToStore on this object by name, so renaming that method
        // breaks going back.
        TMainUIManger.Self.BackBtn("VipInfoToStore", base.gameObject, aString);
    }

    public void VipInfoToStore()
    {
        TStoreManager.Self.mUI.gameObject.SetActive(true);
        this.UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TStoreManager.Self.mUI.gameObject, "ToStore");
    }
}
