/*
 * Sizes a dialog bubble to its message. The label first grows freely so the text's natural width
 * can be measured, then it wraps at MaxWidth. The background and the arrow follow the label's
 * final size.
 */
using UnityEngine;

public class ScalableDialogItem : MonoBehaviour
{
    public UISprite BG;
    public UILabel Text;
    public Transform Arrow;

    public int MaxWidth = 120;
    public int MinWidth = 60;
    public Vector2 SizeGap = new Vector2(10f, 20f);

    private void Start()
    {
    }

    public void SetText(string msg)
    {
        Text.overflowMethod = UILabel.Overflow.ResizeFreely;
        Text.text = msg;

        if (Text.localSize.x > MaxWidth)
        {
            Text.overflowMethod = UILabel.Overflow.ResizeHeight;
            Text.width = MaxWidth;
        }

        BG.width = Mathf.Max((int)(Text.localSize.x + SizeGap.x), MinWidth);
        BG.height = (int)(Text.localSize.y + SizeGap.y);
        Vector3 pos = Arrow.localPosition;
        // Integer division puts the arrow at the background's lower edge; a height of 41 gives y =
        // -20.
        pos.y = - BG.height / 2;
        Arrow.localPosition = pos;
    }
}
