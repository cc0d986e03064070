/*
 * Animates a coloured light sprite from one board position to another and hides it again when the
 * move ends. It can follow a sine-arc jump or a quadratic Bezier curve, and both keep the light at
 * the fixed depth mJumpZ. The element setter tints the sprite, which needs mSprite, so it only
 * works after Awake has run. Each move coroutine must be run by a caller that yields through it
 * frame by frame.
 */
using UnityEngine;
using System.Collections;

public class PuzzleAtkLight : MonoBehaviour
{
    public Vector3 mLastVelocity;
    /// <summary>
    /// Every move is flattened to this z, so the light always draws at one depth whatever the z of
    /// its source and target.
    /// </summary>
    public float mJumpZ = -0.2383298f;
    private UIFilledSprite mSprite;
    private ePuzzleElement _mElement;

    public ePuzzleElement mElement
    {
        get { return _mElement; }
        set
        {
            _mElement = value;
            // The element's byte value is used as an index into PuzzleConst.EleColor.
            mSprite.color = PuzzleConst.EleColor[(byte) value];
        }
    }

    private void Awake()
    {
        // Needs Puzzle.Self to be set before this object wakes. It reparents the light under the
        // "AtkLight" child of the frame's parent.
        transform.parent = Puzzle.Self.mEle_Frame.transform.parent.FindChild("AtkLight");
        transform.localScale = new Vector3(180, 180, 1);
        mSprite = GetComponent<UIFilledSprite>();
        // The light stays hidden until a move coroutine shows it.
        this.SetActiveRecursively(false);
    }

    public IEnumerator DoJumpMove(Vector3 aSour, Vector3 aDest, float aTime)
    {
        this.SetActiveRecursively(true);
        aDest = new Vector3(aDest.x, aDest.y, mJumpZ);
        aSour = new Vector3(aSour.x, aSour.y, mJumpZ);
        Vector3 aVelocity = (aDest - aSour)/aTime;
        float aAddTime = 0;
        // The arc height is half the vertical distance, with 0.2 as the least. For example, going
        // from y=0 to y=1 gives 0.5, and a flat move gives 0.2.
        float aHigh = Mathf.Max(Mathf.Abs(aDest.y - aSour.y) / 2, 0.2f);
        Vector3 aOrigRunPos = aSour;
        gameObject.transform.position = aOrigRunPos;
        yield return false;
        while (aAddTime < aTime)
        {
            aAddTime += Time.deltaTime;
            aOrigRunPos += aVelocity * Time.deltaTime;
            // The sine term is 0 at the start and at the end and peaks at half of aTime. Moving up
            // pushes the light above the straight line, and moving down pushes it below.
            if (aVelocity.y >= 0)
            {
                gameObject.transform.position = aOrigRunPos + new Vector3(0, Mathf.Sin(Mathf.PI * aAddTime / aTime) * aHigh, 0);
            }
            else
            {
                gameObject.transform.position = aOrigRunPos - new Vector3(0, Mathf.Sin(Mathf.PI * aAddTime / aTime) * aHigh, 0);
            }
            yield return false;
        }
        // Frame steps can overshoot aTime, so the position is set exactly on the target before the
        // light is hidden.
        gameObject.transform.position = aDest;
        this.SetActiveRecursively(false);
    }

    public IEnumerator DoBezierMove(Vector3 aSour , Vector3 aDest, float aTime)
    {
        this.SetActiveRecursively(true);
        // 起始點
        var aOrigRunPos = new Vector3(aSour.x, aSour.y, mJumpZ);
        aDest = new Vector3(aDest.x, aDest.y, mJumpZ);
        //曲線波峰
        var aCurvePos = new Vector3(aSour.x, Mathf.Max(aSour.y,aDest.y), mJumpZ);
        


        foreach (var aPos in FunMono.Bezier(aOrigRunPos, aCurvePos, aDest, aTime))
        {
            gameObject.transform.position = aPos;
            yield return true;
        }
        // Takes the difference between the target and the point QuBezier returns for 0.8. Callers
        // can read it after the move as an approach direction.
        mLastVelocity = Extension.QuBezier(aOrigRunPos, aDest, aCurvePos, 0.8f);
        mLastVelocity = aDest - mLastVelocity;
        this.SetActiveRecursively(false);
    }

    private void Update()
    {
    }
}
