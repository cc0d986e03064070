/*
 * Draws an outline around a TextMesh by placing eight black copies of its text at small offsets
 * around it. Init must run before Text is set, because the setter writes into the meshes Init
 * creates. Setting Text colors the main mesh and writes black text into all copies.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class MTextHemming : MonoBehaviour
{
    private TextMesh mMainText;
    private TextMesh[] mTextAy;
    private string mColor;
    private string mText;

    public void Init()
    {
        mMainText = GetComponent<TextMesh>();
        mTextAy = new TextMesh[8];
        for (int i = 0; i < 8; ++i)
        {
            mTextAy[i] = GBuild.GetBuildPrefab<TextMesh>("TextMesh/Text", "Name");
            this.AddChild(mTextAy[i].gameObject);
            mTextAy[i].gameObject.LocalScale(Vector3.one);
            TDynamicTextManager.Self.AddFont(mTextAy[i]);
            // Copies take the main mesh's layout settings, so their text lines up with it once
            // offset.
            mTextAy[i].alignment = mMainText.alignment;
            mTextAy[i].anchor = mMainText.anchor;
            mTextAy[i].fontSize = mMainText.fontSize;
            mTextAy[i].characterSize = mMainText.characterSize;
        }
        // Each copy sits 0.02 away in one of the eight directions and 0.01 along local z.
        mTextAy[0].gameObject.LocalPostion(new Vector3(0.02f, 0.02f, 0.01f));
        mTextAy[1].gameObject.LocalPostion(new Vector3(-0.02f, 0.02f, 0.01f));
        mTextAy[2].gameObject.LocalPostion(new Vector3(0.02f, -0.02f, 0.01f));
        mTextAy[3].gameObject.LocalPostion(new Vector3(-0.02f, -0.02f, 0.01f));
        mTextAy[4].gameObject.LocalPostion(new Vector3(0.02f, 0.0f, 0.01f));
        mTextAy[5].gameObject.LocalPostion(new Vector3(-0.02f, 0.0f, 0.01f));
        mTextAy[6].gameObject.LocalPostion(new Vector3(0.0f, -0.02f, 0.01f));
        mTextAy[7].gameObject.LocalPostion(new Vector3(0.0f, 0.02f, 0.01f));

    }


    public string Text
    {
        get { return mText; }
        set
        {
            mText = value;
            // The color is read only here, so changing Color later takes effect at the next Text
            // assignment.
            mMainText.text = mText.ToHtmlColor(mColor);
            for (int i = 0; i < 8; ++i)
            {
                mTextAy[i].text = mText.ToHtmlColor("#000000");
               
            }
        }
    }

   

    public string Color
    {
        get { return mColor; }
        set { mColor = value; }
    }


}
