/*
 * Gives a board cell a trigger BoxCollider and passes hover events on to the matching button in
 * Puzzle.Self.mEleBtn. It also turns a row and column into a world position.
 */
using UnityEngine;

public class PuzzleCollider : MonoBehaviour
{
    public sRange mRange;
    public BoxCollider mCollider;

    private void Awake()
    {
        mCollider = gameObject.AddComponent<BoxCollider>();
        mCollider.isTrigger = true;
    }

    void OnTouchHover(bool aOver)
    {
        // Board rows start at 5, and buttons are stored row by row. For example, row 6 and column
        // 2 map to index MaxCol+2.
        Puzzle.Self.mEleBtn[(mRange.mRow - 5) * PuzzleConst.MaxCol + mRange.mCol].OnTouchHover(aOver);
    }

    public static Vector3 GetRowColPos(sRange aRange)
    {
        // Each column moves right by RowLen, and each row below row 5 moves down by ColLen.
        var aPos = PuzzleConst.OrigPos + new Vector3(PuzzleConst.RowLen * aRange.mCol, -PuzzleConst.ColLen*(aRange.mRow - 5),0);
        return aPos;
    }
}
