/*
 * Recycles a fixed set of child cells in a vertically scrolling NGUI grid. Rows that drift away
 * from the view are moved to the far side, and each moved cell is reported through onUpdateItem.
 * Start finds the parent panel and scroll view, takes over the panel's onClipMove, and lays the
 * current children out in ColumnLimit columns. On every clip move, WrapContent checks the first
 * cell of each of the NeedRow rows against the view centre. A row that drifts beyond half the
 * laid-out height is shifted by the full laid-out height. UpdateItem turns a cell's position back
 * into a data index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// 当item比较多，且item种类少时，用此组件可以快速重置component样式（因为只会动态重置item）
// 缺陷 1.未做inspector编辑支持 2.所有items必须是同一种类型，即component一致
[AddComponentMenu("NGUI/Interaction/Wrap Vertical Grid")]
public class WrapVerticalGrid : MonoBehaviour
{
    // anchor
    private Transform _transform;
    /// <summary>
    /// Found in Start; ScrollViewSize and WrapContent both read it, so neither works before Start
    /// runs.
    /// </summary>
    private UIPanel _panel;
    private UIScrollView _scrollView;

    // table size
    public float CellWidth = 120;
    public float CellHeight = 120;
    public int ColumnLimit = 4;
    /// <summary>
    /// The highest data row a cell may move to. WrapContent allows rows 0 through MaxRow inclusive
    /// and does nothing unless MaxRow is greater than NeedRow.
    /// </summary>
    [HideInInspector]
    public int MaxRow;

    // real used size
    public int NeedRow = 7;
    public Vector2 ScrollViewSize
    {
        get { return _panel.GetViewSize(); }
    }
    public int NeedCellCount
    {
        get { return ColumnLimit * NeedRow; }
    }

    private List<Transform> _children = new List<Transform>();

    public delegate void OnUpdateItem(GameObject go, int wrapIndex, int realIndex);
    public OnUpdateItem onUpdateItem;

	// Use this for initialization
	void Start ()
    {
        _transform = transform;
        _panel = NGUITools.FindInParents<UIPanel>(gameObject);
        _scrollView = _panel.GetComponent<UIScrollView>();

        // listen to UIPanel clipping move events : panel.onClipMove
        UIPanel thePanel = _scrollView.GetComponent<UIPanel>();
        // This assignment replaces any other onClipMove listener on that panel.
        thePanel.onClipMove = OnMove;

        SortBasedOnScrollMovement();
	}

    public bool IsFull
    {
        get { return _children.Count >= NeedCellCount; }
    }

    protected virtual void OnMove(UIPanel panel)
    {
        WrapContent();
    }

    public void SortBasedOnScrollMovement()
    {
        // Children are taken in hierarchy order, and that order fixes each cell's wrap index.
        _children.Clear();
        for (int i = 0; i < _transform.childCount; i++)
        {
            _children.Add(_transform.GetChild(i));
        }

        ResetChildPosition();
    }

    private void ResetChildPosition()
    {
        for (int i = 0, cnt = _children.Count; i < cnt; ++i)
        {
            // Example with ColumnLimit 4 and 120-pixel cells: child 6 lands in row 1, column 2, at
            // (240, -120).
            int row = i / ColumnLimit;
            int col = i - row * ColumnLimit;
            Transform t = _children[i];
            t.localPosition = new Vector3(col * CellWidth, -row * CellHeight, 0);
        }
    }

    public void WrapContent () 
    {
        if (MaxRow <= NeedRow)
            return;

        int realRowCount = (int)Mathf.Ceil((float)_children.Count / ColumnLimit);
        // Example: 28 children in 4 columns make 7 rows, so with 120-pixel cells cellSize.y is
        // 420, and a row moves by 840 once it is more than 420 from the centre.
        Vector2 cellSize = new Vector2(CellWidth * ColumnLimit * 0.5f, CellHeight * realRowCount * 0.5f);
        Vector3[] corners = _panel.worldCorners;
        for (int i = 0; i < 4; i++)
        {
            Vector3 v = corners[i];
            // The panel corners are converted into this grid's local space so they compare
            // directly with the cells' localPosition.
            v = _transform.InverseTransformPoint(v);
            corners[i] = v;
        }
        Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
        bool  hasWrapped = true;
        Vector2 halfTotalSize = cellSize * 2f;

        for (int i = 0, imax = NeedRow; i < imax; ++i)
        {
            float y = _children[i * ColumnLimit].localPosition.y;
            float distance = y - center.y;
            
            if (distance < -cellSize.y)
            {
                y += halfTotalSize.y;
                distance = y - center.y;

                // Rows sit at negative y, so y = -240 maps back to row 2. Rows that would leave 0
                // to MaxRow stay where they are.
                int newRow = -Mathf.RoundToInt(y / CellHeight);
                if (0 <= newRow && newRow <= MaxRow)
                {
                    for (int j = 0; j < ColumnLimit; ++j)
                    {
                        int index = i * ColumnLimit + j;
                        if (index >= _children.Count)
                            break;

                        Transform t = _children[index];
                        Vector3 v = t.localPosition;
                        v.y = y;
                        t.localPosition = v;

                        // index stays the cell's wrap index; UpdateItem works out the data index
                        // from the new position.
                        UpdateItem(t, index);
                    }
                    
                }
                else
                {
                    hasWrapped = false;
                }
            }
            else if (distance > cellSize.y)
            {
                y -= halfTotalSize.y;
                distance = y - center.y;

                int newRow = -Mathf.RoundToInt(y / CellHeight);
                if (0 <= newRow && newRow <= MaxRow)
                {
                    for (int j = 0; j < ColumnLimit; ++j)
                    {
                        int index = i * ColumnLimit + j;
                        if (index >= _children.Count)
                            break;

                        Transform t = _children[index];
                        Vector3 v = t.localPosition;
                        v.y = y;
                        t.localPosition = v;

                        UpdateItem(t, index);
                    }
                }
                else
                {
                    hasWrapped = false;
                }
            }
        }

        // If any row could not wrap, the scroll view is again restricted to the panel, which stops
        // scrolling at the ends of the data.
        _scrollView.restrictWithinPanel = !hasWrapped;
	}

    public void ForceUpdateItems()
    {
        for (int i = 0, cnt = _children.Count; i < cnt; ++i)
		{
			UpdateItem(_children[i], i);
		}
    }

    protected virtual void UpdateItem(Transform item, int index)
    {
        if (onUpdateItem != null)
        {
            Vector3 pos = item.localPosition;
            // Example: a cell at (240, -1200) with 120-pixel cells and 4 columns is row 10, column
            // 2, giving data index 42.
            int col = Mathf.RoundToInt(pos.x / CellWidth);
            int row = -Mathf.RoundToInt(pos.y / CellHeight);
            onUpdateItem(item.gameObject, index, row * ColumnLimit + col);
        }
    }
}
