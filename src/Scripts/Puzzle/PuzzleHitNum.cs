/*
 * Animates a floating hit number. The PlayHitNum coroutine places the label at aSour and drifts it
 * along aVelocity's direction, with speed falling linearly to zero over aTime. Meanwhile it counts
 * the shown integer from aFirstNum to aFinalNum and scales the label from the middle size toward
 * one picked by aRelation. Awake caches the label and hides the object, so mElement, whose setter
 * recolors the label, must be set after Awake. The number stays visible until 0.3 s after the
 * motion ends.
 */
using UnityEngine;
using System.Collections;

public class PuzzleHitNum : MonoBehaviour
{
    ePuzzleElement _mElement;
    public ePuzzleElement mElement { 
        get { return _mElement; }
        set {
            _mElement = value;
            mLabel.color = PuzzleConst.EleColor[(int)value];
        }
    }
    UILabel mLabel;

    Vector3[] mHitScale = new Vector3[]{
        new Vector3(0.07f, 0.10f, 0),   //克
        new Vector3(0.09f, 0.12f, 0),   //普通
        new Vector3(0.15f, 0.19f, 0)    //生
    };

    void Awake()
    {
        gameObject.name = GetType().ToString();
        mLabel = gameObject.GetComponent<UILabel>();
        this.SetActiveRecursively(false);
    }

    public IEnumerator PlayHitNum(Vector3 aVelocity, Vector3 aSour, int aFirstNum, int aFinalNum, ePuzzleEleRelation aRelation, float aTime)
    {
        #region 速度计算
        float aVd = Vector3.Distance(aVelocity, Vector3.zero);
        aVelocity.Normalize();
        // The direction's y is mirrored when aRelation has the enum's zero value.
        if (aRelation == 0)
            aVelocity = new Vector3(aVelocity.x, -aVelocity.y, aVelocity.z);
        // Each rate spreads its change over aTime, so aTime must be above zero; e.g. speed 2 with
        // aTime 0.5 falls by 4 per second and reaches 0 at the end.
        float aVdV = (0 - aVd) / aTime;
        float aNumV = (float)(aFinalNum - aFirstNum) / aTime;
        #endregion

        #region 缩放计算
        float aTimeCnt = 0;
        float aNewNum = aFirstNum;
        transform.position = aSour;
        Transform aParent = transform.parent;
        // Unparenting makes localScale a world scale, and reassigning the parent keeps that world
        // scale.
        transform.parent = null;
        transform.localScale = mHitScale[1];
        transform.parent = aParent;

        Vector3 aDestScale;
        switch (aRelation)
        {
            case ePuzzleEleRelation.Generation:
                aDestScale = mHitScale[2];
                break;
            case ePuzzleEleRelation.Inhibition:
                aDestScale = mHitScale[0];
                break;
            default:
                aDestScale = mHitScale[1];
                break;
        }

        Vector3 aScaleV = (aDestScale - mHitScale[1]) / aTime;
        #endregion


        mLabel.text = Mathf.FloorToInt(aNewNum).ToString();		
		this.SetActiveRecursively(true);
        // Shows the starting number for one frame before moving.
        yield return false;
		while (aTimeCnt < aTime)
		{
			aTimeCnt += Time.deltaTime;

            aVd += aVdV * Time.deltaTime;
            aNewNum += aNumV * Time.deltaTime;
            mLabel.text = Mathf.FloorToInt(aNewNum).ToString();

            transform.parent = null;
            transform.localScale += aScaleV * Time.deltaTime;
            transform.parent = aParent;
            transform.position += aVelocity * aVd * Time.deltaTime;
            yield return false;
		}

        // Frame steps can stop short of or pass the targets, so scale and text are set exactly
        // here.
        transform.parent = null;
        transform.localScale = aDestScale;
        transform.parent = aParent;
        mLabel.text = aFinalNum.ToString();
        yield return new WaitForSeconds(0.3f);
        this.SetActiveRecursively(false);
	}

    void Update()
    {
		
	}
}
