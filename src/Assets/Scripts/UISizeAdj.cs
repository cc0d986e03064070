/*
 * Once at start, sets the UIRoot's manual height from the platform and the screen shape. Android
 * and iPhone5 builds instead force the UI camera's aspect to 2:3 and leave the root alone. Other
 * screens with a height-to-width ratio above 1.51 get the larger of two height candidates. All
 * other screens are left unchanged.
 */
using UnityEngine;

public class UISizeAdj : MonoBehaviour 
{
    UIRoot mRoot;

    void Start()
    {
        float fScreenRate = (float)Screen.height / (float)Screen.width;

        UIRoot root = gameObject.GetComponent<UIRoot>();

        if (MPlatformDefine.mPlatform == ePlatform.Android ||
            MPlatformDefine.mPlatform == ePlatform.iPhone5)
        {
            //Android
            GameObject.Find("UIRoot/Camera").GetComponent<Camera>().aspect = 2f / 3;
            return;
        }
        else if (fScreenRate > 1.51f)//承試別手機 6:9
        {
            int nHigh_TP, nHigh_AD;

            //限制TP 長度
            if (Screen.height > 960)
            {
                nHigh_TP = Screen.height;
            }
            else
            {
                nHigh_TP = Mathf.FloorToInt(921600f / Screen.height);
            }

            //限制Android長度
            if (Screen.width > 640)
            {
                nHigh_AD = Screen.height;
            }
            else
            {
                nHigh_AD = Mathf.FloorToInt(614400f / Screen.width);
            }
            // For example, a 540x960 screen gives nHigh_TP = 921600/960 = 960 and nHigh_AD =
            // floor(614400/540) = 1137, so manualHeight is 1137.
            root.manualHeight = Mathf.Max(nHigh_TP, nHigh_AD);
        }
    }
}
