/*
 * Loads the MSJH dynamic font and switches TextMesh objects to it at a fixed size of 24. Whenever
 * the font texture is rebuilt, it re-requests every character collected from all tagged TextMesh
 * texts.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class TDynamicTextManager
{
    public static TDynamicTextManager Self = null;
    Font mFont = null;

    string mStr = null;
    public static IEnumerator Init()
    {
        if (Self != null)
            yield break;
        Self = new TDynamicTextManager();
        yield return  MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.MSJH, Self.FontFinishData));

    }

    IEnumerator FontFinishData(UnityEngine.Object[] iBundle)
    {
        yield return true;
        Self.mFont = iBundle.Load("MSJH", typeof(Font)) as Font;

        //预加载字典库
        Self.mFont.textureRebuildCallback = new Font.FontTextureRebuildCallback(DoOnRebuild);
        Self.mStr = string.Empty;
        // The A–Z request at size 512 fills the texture ahead of use. The rebuild callback is set
        // first, so any rebuild triggered here already goes through DoOnRebuild.
        Self.mFont.RequestCharactersInTexture("ABCDEFGHIJKLMNOPQRSTUVWXYZ", 512);
    }

    public static IEnumerator Free()
    {
        if (Self == null)
            yield break;
        yield return true;
    }
    //增加新字体
    public void AddFont(TextMesh iObj)
    {
        iObj.fontStyle = FontStyle.Normal;
        // The tag is how DoOnRebuild finds this mesh later.
        iObj.tag = "TextMesh";
        iObj.font = mFont;
        iObj.renderer.material = mFont.material;
        // Keeps the on-screen size while fontSize is forced to 24. For example, fontSize 36 with
        // characterSize 1 becomes characterSize 1.5.
        iObj.characterSize = iObj.characterSize * iObj.fontSize / 24;
        iObj.fontSize = 24;															

    }


    //需动态添加的字体
    public void DoOnRebuild()
    {
        GameObject[] pAryObj = GameObject.FindGameObjectsWithTag("TextMesh");
        //增加文字动态字库
        for (int i = 0; i < pAryObj.Length; i++)
        {
            TextMesh pMesh = pAryObj[i].GetComponent<TextMesh>();
            //增加文字动态字库
            for (int j = 0; j < pMesh.text.Length; j++)
            {
                // mStr only grows and holds each character once, so every request asks for all
                // characters seen so far.
                if (!Self.mStr.Contains(pMesh.text[j].ToString()))
                {
                    Self.mStr += pMesh.text[j];
                }
            }
        }
        Self.mFont.RequestCharactersInTexture(Self.mStr, 24, FontStyle.Normal);
    }
	
}
