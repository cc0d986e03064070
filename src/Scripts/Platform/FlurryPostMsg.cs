/*
 * Sends analytics events through MyFlurry, with one static method per user action such as starting
 * a puzzle, logging in or pressing a menu button. Each method with a body returns early unless
 * DefineCenter.sOpenFlurry is set. Otherwise it logs an event whose name is
 * DefineCenter.sProductName followed by the action name, passing true as the second argument. The
 * static methods share no state and need no call order.
 */
using UnityEngine;

public class FlurryPostMsg : MonoBehaviour 
{
    // Use this for initialization
    void Start() 
    {

    }

    // Update is called once per frame
    void Update() 
    {

    }
    /// <summary>
    /// Has an empty body, so calling it sends nothing, whatever the flag.
    /// </summary>
    public static void StartInfo ()
    {
    }
    public static void DPK_StartPuzzle()
    {
        // Checking the flag first means no event name is built and nothing is sent while analytics
        // is off.
        if (!DefineCenter.sOpenFlurry)
        {
            return;
        }
        // The product name is prefixed with no separator, so a product name of Foo gives the event
        // FooDPK_StartPuzzle.
        MyFlurry.logEvent(DefineCenter.sProductName + "DPK_StartPuzzle", true);
        MyFlurry.logEvent(DefineCenter.sProductName + "測試中文,我登入了!", true);

    }
    public static void DPK_AccountLogin()
    {
        if (!DefineCenter.sOpenFlurry)
        {
            return;
        }
        MyFlurry.logEvent(DefineCenter.sProductName + "DPK_AccountLogin", true);
    }
    public static void DPK_CilckFightBtn()
    {
        if (!DefineCenter.sOpenFlurry)
        {
            return;
        }
        MyFlurry.logEvent(DefineCenter.sProductName + "DPK_CilckFightBtn", true);
    }
    public static void DPK_CilckPetBtn()
    {
        if (!DefineCenter.sOpenFlurry)
        {
            return;
        }
        MyFlurry.logEvent(DefineCenter.sProductName + "DPK_CilckPetBtn", true);
    }
    public static void DPK_CilckStoreBtn()
    {
        if (!DefineCenter.sOpenFlurry)
        {
            return;
        }
        MyFlurry.logEvent(DefineCenter.sProductName + "DPK_CilckStoreBtn", true);
    }
    public static void DPK_CilckGashaponBtn()
    {
        if (!DefineCenter.sOpenFlurry)
        {
            return;
        }
        MyFlurry.logEvent(DefineCenter.sProductName + "DPK_CilckGashaponBtn", true);
    }
    public static void DPK_CilckSocialBtn()
    {
        if (!DefineCenter.sOpenFlurry)
        {
            return;
        }
        MyFlurry.logEvent(DefineCenter.sProductName + "DPK_CilckSocialBtn", true);
    }
    public static void DPK_CilckOtherBtn()
    {
        if (!DefineCenter.sOpenFlurry)
        {
            return;
        }
        MyFlurry.logEvent(DefineCenter.sProductName + "DPK_CilckOtherBtn", true);
    }
}
