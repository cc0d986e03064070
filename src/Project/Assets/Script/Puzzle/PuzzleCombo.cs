/*
 * Drives the combo label. It sets the text from the combo count and the mode, and it cycles the
 * label's colour through PuzzleConst.EleColor with a named coroutine that is started and stopped
 * by its string name. GoAppear shrinks the label from double size to its normal scale. GoDisappear
 * grows the label while fading it, then clears the element and deactivates the object. The scale
 * used, and whether the colours cycle, depend on MMapChanSys.Self.mMode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PuzzleCombo : MonoBehaviour
{
    /// <summary>
    /// Backing field for mComboCnt; only the property setter updates the label text.
    /// </summary>
    private byte _mComboCnt;
    /// <summary>
    /// Index into EleColor for colour cycling. It is incremented before use, so the first colour
    /// shown is at index 1.
    /// </summary>
    private int mColorCount;
    public ePuzzleElement mElement;
    private UILabel mComboLabel;

    public byte mComboCnt
    {
        get { return _mComboCnt; }
        set
        {
            _mComboCnt = value;
            // Only manual PvE shows the number: a count of 3 shows "Combo3". Auto PvE and every
            // other mode show "Hit" when the count is 128, and "Combo" otherwise.
            if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
            {
                if (Puzzle.Self.mPvEAutoPlaying)
                {
                    if(mComboCnt == (byte)128)
                        mComboLabel.text = "Hit";
                    else
                        mComboLabel.text = "Combo";
                }
                else
                    mComboLabel.text = "Combo" + _mComboCnt;
            }
            else{
                if(mComboCnt == (byte)128)
                    mComboLabel.text = "Hit";
                else
                    mComboLabel.text = "Combo";
            }
        }
    }

    private void Awake()
    {
        mComboLabel = GetComponent<UILabel>();
        mColorCount = 0;
        transform.localScale = PuzzleConst.OrigComboScale;
         StartCoroutine("ChangeColor");
    }

    private void OnEnable()
    {
        // SiegePvE and PvP do not cycle colours here. In those modes, GoAppear(aEle) gives the
        // label one element colour.
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
            return;
        if (MMapChanSys.Self.mMode == ePuzzleMode.PvP)
            return;
        StartCoroutine("ChangeColor");
        mComboLabel.color = Color.white;
    }

    private void OnDisable()
    {
        // The coroutine was started by its string name, so stopping it by that name ends the loop
        // when the object is disabled.
        StopCoroutine("ChangeColor");
    }

    public IEnumerator ChangeColor()
    {
        while(true)
        {
            mColorCount ++;
            if (mColorCount >= PuzzleConst.EleColor.Length)
                mColorCount = 0;
            mComboLabel.color = PuzzleConst.EleColor[mColorCount];
            // Moves to the next colour every 0.05 seconds and wraps back to 0 at the end of the
            // array.
            yield return new WaitForSeconds(0.05f);
        }
    }

    public IEnumerator GoAppear()
    {
        gameObject.SetActive(true);
        switch (MMapChanSys.Self.mMode)
        {
            case ePuzzleMode.SiegePvE:
            case ePuzzleMode.PvP:
                foreach (Vector3 aScale in FunMono.Line(PuzzleConst.OrigPvPComboScale*2, PuzzleConst.OrigPvPComboScale, Puzzle.Self.mAtkLightTime))
                {
                    transform.localScale = aScale;
                    yield return true;
                }
                // yield break keeps these modes from reaching the PvE branch. Modes other than
                // these and PvE only activate the label.
                yield break;
        }

        if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
        {
            foreach (Vector3 aScale in FunMono.Line(PuzzleConst.OrigComboScale * 2, PuzzleConst.OrigComboScale, Puzzle.Self.mAtkLightTime))
            {
                transform.localScale = aScale;
                yield return true;
            }
        }
    }

    public IEnumerator GoAppear(ePuzzleElement aEle)
    {
        gameObject.SetActive(true);
        StopCoroutine("ChangeColor");
        // ToOrigElement maps the element to the index used for its colour, which stays fixed
        // because cycling is stopped.
        mComboLabel.color = PuzzleConst.EleColor[(byte)PuzzleConst.ToOrigElement(aEle)];
        mElement = aEle;
        foreach (Vector3 aScale in FunMono.Line(PuzzleConst.OrigPvPComboScale * 2, PuzzleConst.OrigPvPComboScale, Puzzle.Self.mAtkLightTime))
        {
            transform.localScale = aScale;
            yield return true;
        }
    }

    public IEnumerator GoDisappear()
    {
        StopCoroutine("ChangeColor");
        float aTime = 0;
        // Over mComboDisappearTime, the scale grows by one OrigComboScale, which takes 1x to 2x.
        // The alpha falls from 1 to about 0.
        Vector3 aScaleV = (PuzzleConst.OrigComboScale * 2 - PuzzleConst.OrigComboScale) / Puzzle.Self.mComboDisappearTime;
        float aAlphaV = 1.0f/Puzzle.Self.mComboDisappearTime;
        float aNewAlpha = 1.0f;
        yield return null;
        while (aTime < Puzzle.Self.mComboDisappearTime)
        {
            aTime += Time.deltaTime;
            transform.localScale += aScaleV * Time.deltaTime;
            // The coroutine is stopped, so PvE steps through the colours by hand each frame while
            // fading.
            if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
            {
                mColorCount++;
                if (mColorCount >= PuzzleConst.EleColor.Length)
                    mColorCount = 0;
                Color aColor = PuzzleConst.EleColor[mColorCount];
                mComboLabel.color = aColor;
            }
            aNewAlpha -= aAlphaV * Time.deltaTime;
            mComboLabel.alpha = aNewAlpha;
            yield return null;
        }
        mElement = ePuzzleElement.None;
        gameObject.SetActive(false);
    }

    private void Update()
    {

    }
}
