/*
 * Recycles a pool of MaxCount child transforms to show limitID items in an NGUI scroll view. The
 * grid grows downward, or to the right with mHorizontal. headID and tailID mark the window of item
 * indices the pool holds; Reposition resets it to start at zero. Every panel clip move runs
 * WrapContents, which moves the first or last child to the other end of the window once an item
 * drifts too far from the panel center. ItemUpdate renames each child to its zero-padded index and
 * fires the item callback, and sorting by name keeps mChildren in index order.
 */
using System;
using UnityEngine;

public class WrapContentMax : MonoBehaviour
{
    /// <summary>
    /// Reapplied to the scroll view on every recycle step.
    /// </summary>
    public UIScrollView.DragEffect DragEffect;
    public int      MaxCount;
    /// <summary>
    /// Items per row in vertical mode or per column in horizontal mode; with 3, vertical index 7
    /// sits at column 1, row 2.
    /// </summary>
    public int      m_Line = 1;
    /// <summary>
    /// One past the last item index to show; children placed at or beyond it are hidden.
    /// </summary>
    public int      limitID = 100;

    public bool RepositionOnWake = false;
    [SerializeField]
    public bool mHorizontal = false;

    /// <summary>
    /// After each shift, tailID is set back to headID + MaxCount - 1.
    /// </summary>
    int     headID      = 0;
    int     tailID      = 0;
    [SerializeField]
    public  Vector2 itemSize    = new Vector2(100f, 100f);
    /// <summary>
    /// Half an item in each direction, so positions mark cell centers. y is +h/2 in horizontal
    /// mode, where rows grow upward, and -h/2 in vertical mode.
    /// </summary>
    Vector3 offset      = Vector3.zero;
    float   extents;
    Vector3[] corners;

    public BetterList<Transform>    mChildren   = new BetterList<Transform>();
    Transform mTrans;
    UIPanel mPanel;
    UIScrollView mScroll;

    public delegate void onItemUpdate(Transform item, int index);  
    event onItemUpdate evItemUpdate;
    public delegate void onRepositionComplete();
    event onRepositionComplete evRepositionComplete;

    /// <summary>
    /// Rebuilt from the first MaxCount transform children whenever the cached count differs, so at
    /// least MaxCount children must exist. After Clear both are zero and the list stays empty.
    /// </summary>
    public BetterList<Transform> Children
    {
        get
        {
            if (mTrans == null)
                mTrans = transform;

            if (mChildren.size != MaxCount)
            {
                mChildren.Clear();
                for (int i = 0; i < MaxCount; ++i)
                {
                    mChildren.Add(mTrans.GetChild(i));
                }
            }
            return mChildren;
        }
    }

    /// <summary>
    /// The panel's clip-move callback is replaced, not added to, so WrapContents runs on every
    /// scroll.
    /// </summary>
    protected virtual void Start()
    {
        mTrans      = transform;
        mScroll     = NGUITools.FindInParents<UIScrollView>(mTrans);
        mPanel      = NGUITools.FindInParents<UIPanel>(mTrans);
        if (mPanel != null)
        {
            mPanel.onClipMove = OnScroll;
        }
        if (mHorizontal)
        {
            offset      = new Vector3(-itemSize.x / 2f, itemSize.y / 2f, 0.0f);
        }
        else
        {
            offset = new Vector3(itemSize.x / 2f, -itemSize.y / 2f, 0.0f);
        }
        if (RepositionOnWake)
        {   
            Reposition();
        }
    }


    [ContextMenu("Reposition")]
    public void Reposition()
    {
        // Lets Reposition run before Unity calls Start, such as from the context menu.
        if (mTrans == null)
            Start();
        
        headID  = 0;
        tailID  = MaxCount - 1;

        int colum;
        int row;
        Transform child;
        Vector3 newPos = new Vector3();

        // Names come from ItemUpdate as four-digit indices, so for indices 0 to 9999 this sorts
        // children into index order.
        Children.Sort(UIGrid.SortByName);

        for (int i = 0; i < Children.size; ++i)
        {
            child = Children[i];
            if (i < limitID)
            {
                child.gameObject.SetActive(true);
                if (mHorizontal)
                {
                    // Horizontal example with m_Line 2: index 5 goes to column 2, row 1, at x = 2
                    // * width and y = height.
                    row = i % m_Line;
                    colum= i / m_Line;
                    newPos.x = colum * itemSize.x;
                    newPos.y = row * itemSize.y ;
                }
                else
                {
                    colum = i % m_Line;
                    row = i / m_Line;
                    newPos.x = colum * itemSize.x;
                    newPos.y = -row * itemSize.y;
                }
                child.localPosition = newPos + offset;
                ItemUpdate(child, i);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }
        LastRefresh();
        // Unlike Refresh, this snaps the scroll view back to its start; mScroll must have been
        // found in a parent.
        mScroll.ResetPosition();
        mScroll.UpdateScrollbars();

        if (evRepositionComplete != null)
        {
            evRepositionComplete();
        }
    }

    [ContextMenu("Refresh")]
    public void Refresh()
    {
        int colum;
        int row;

        Transform   child;
        Vector3     newPos = new Vector3();

        for (int i = 0; i < Children.size; ++i)
        {
            child = Children[i];
            // Child i holds item headID + i, which relies on mChildren already being in index
            // order.
            ItemUpdate(child, headID+i);

            if (mHorizontal)
            {
                row = (i + headID) % m_Line;
                colum = (i + headID) / m_Line;
                newPos.x = itemSize.x * colum;
                newPos.y = itemSize.y * row;
            }
            else
            {
                colum = (i + headID) % m_Line;
                row = (i + headID) / m_Line;
                newPos.x = itemSize.x * colum;
                newPos.y = -itemSize.y * row;
            }
            child.localPosition = newPos + offset;
        }

        LastRefresh();
        WrapContents();

        mScroll.UpdateScrollbars();

        if (evRepositionComplete != null)
        {
            evRepositionComplete();
        }
    }

    public void SetLimit(int limit)
    {
        limitID = limit;
    }

    /// <summary>
    /// Each setter replaces the previous callback rather than adding to it.
    /// </summary>
    public void SetItemUpdateEvent(onItemUpdate update)
    {
        evItemUpdate = update;
    }

    public void SetonRepositionCompleteEvent(onRepositionComplete reposComplete)
    {
        evRepositionComplete = reposComplete;
    }

    void WrapContents()
    {
        if (mHorizontal)
        {
            // Distance from the panel center beyond which a child is recycled: MaxCount 10, m_Line
            // 2 and a width of 100 give 50 * (5 + 1) = 300.
            extents = (itemSize.x * 0.5f) * (Mathf.FloorToInt((float)mChildren.size / m_Line) + 1);
            // Corners are converted into this object's local space to compare with child
            // localPosition; corners 0 and 2 are opposite, so their midpoint is the panel center.
            corners = mPanel.worldCorners;

            for (int i = 0; i < 4; i++)
            {
                Vector3 v = corners[i];
                v = mTrans.InverseTransformPoint(v);
                corners[i] = v;
            }
            Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);

            Transform t;
            float distance;

            // The child that trips the check is not necessarily the one moved, since a shift
            // always takes the first or last entry of mChildren.
            for (int i = 0; i < mChildren.size; i++)
            {
                t = mChildren[i];
                distance = t.localPosition.x - center.x;
                // An item far left of the view sends the head to a new tail slot; one far right
                // brings back the previous head.
                if (distance < -extents)
                {
                    HeadToTail();
                }
                else if (distance > extents)
                {
                    TailToHead();
                }
            }
        }
        else
        {
            extents = (itemSize.y * 0.5f) * (Mathf.FloorToInt((float)mChildren.size / m_Line) + 1);
            corners = mPanel.worldCorners;

            for (int i = 0; i < 4; i++)
            {
                Vector3 v = corners[i];
                v = mTrans.InverseTransformPoint(v);
                corners[i] = v;
            }
            Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);

            Transform t;
            float distance;

            for (int i = 0; i < mChildren.size; i++)
            {
                t = mChildren[i];
                // Vertical positions fall as the index rises, so an item far below center means
                // the view has moved toward lower indices.
                distance = t.localPosition.y - center.y;
                if (distance < -extents)
                {
                    TailToHead();
                }
                else if (distance > extents)
                {
                    HeadToTail();
                }
            }
        }

        if(evRepositionComplete != null)
        {
            evRepositionComplete();
        }
    }

    protected virtual void HeadToTail()
    {
        // Shifts only while items remain past tailID: with limitID 50 and MaxCount 10, the last
        // shift takes head 39, tail 48 to head 40, tail 49. At the end the scroll view is
        // restricted to the panel so dragging springs back.
        if (tailID+1 < limitID)
        {
            headID++;
            tailID = headID + MaxCount - 1;

            // The first child holds the lowest index; it moves to the new tail slot and is
            // renamed, and the re-sort makes it the last entry.
            Transform t = mChildren[0];
            if (mHorizontal)
            {
                int row = tailID % m_Line;
                int colum = tailID / m_Line;
                t.localPosition = new Vector3(colum * itemSize.x, row * itemSize.y, 0f) + offset;
            }
            else
            {
                int colum = tailID % m_Line;
                int row = tailID / m_Line;

                t.localPosition = new Vector3(colum * itemSize.x, -row * itemSize.y, 0f) + offset;
            }
            ItemUpdate(t, tailID);

            mChildren.Sort(UIGrid.SortByName);
            mScroll.UpdateScrollbars(true);
            mScroll.restrictWithinPanel = false;
            mScroll.dragEffect = DragEffect;
        }
        else
        {
            mScroll.restrictWithinPanel = true;
            mScroll.dragEffect = DragEffect;
        }
    }

    protected virtual void TailToHead()
    {
        // Mirror of HeadToTail: the last child becomes item headID - 1, and at index 0 the view is
        // restricted instead.
        if (headID > 0)
        { 
            headID--;
            tailID = headID + MaxCount - 1;

            Transform t = mChildren[mChildren.size - 1]; 
            if (mHorizontal)
            {
                int row = headID % m_Line;
                int colum = headID / m_Line;
                t.localPosition = new Vector3(colum * itemSize.x, row * itemSize.y, 0f) + offset;
            }
            else
            {
                int colum = headID % m_Line;
                int row = headID / m_Line;
                t.localPosition = new Vector3(colum * itemSize.x, -row * itemSize.y, 0f) + offset;
            }

            ItemUpdate(t, headID);

            mChildren.Sort(UIGrid.SortByName);
            mScroll.UpdateScrollbars(true);
            mScroll.restrictWithinPanel = false;
            mScroll.dragEffect = DragEffect;
        }
        else
        {
            mScroll.restrictWithinPanel = true;
            mScroll.dragEffect = DragEffect;
        }
    }

    public void LastRefresh()
    {
        int lastID  = limitID-1;
        

        if (mHorizontal)
        {
            int row = lastID % m_Line;
            int colum = lastID / m_Line;
        }
        else
        {
            if (limitID == 0)
                return;
            
            int column = (lastID) % m_Line;
            int row = (lastID) / m_Line;
        }
    }

    void OnScroll(UIPanel panel)
    {
        WrapContents();
    }

    void ItemUpdate(Transform item, int index)
    {
        // The D4 name is the sort key used after each shift; index 7 becomes 0007.
        item.name = index.ToString("D4");
        if (index < limitID)
        {
            item.gameObject.SetActive(true);
            if (evItemUpdate != null)
            {
                evItemUpdate(item, index);
            }
        }
        else
        {
            item.gameObject.SetActive(false);
        }
    }

    public void Clear()
    {
        // MaxCount must be set again before the pool is reused, because Children stays empty while
        // MaxCount is zero.
        mChildren.Clear();
        MaxCount = 0;
        limitID = 0;
    }

    /// <summary>
    /// Extends the item count to i_index + 1. If that runs past the window, the pool shifts one
    /// step like HeadToTail; otherwise the child at i_index is placed directly, so i_index must be
    /// below the pool size.
    /// </summary>
    public void AddItem(int i_index)
    {
        limitID = i_index + 1;

        if (tailID + 1 < limitID)
        {
            headID++;
            tailID = headID + MaxCount - 1;

            Transform t = mChildren[0];
            if (mHorizontal)
            {
                int row = tailID % m_Line;
                int colum = tailID / m_Line;
                t.localPosition = new Vector3(colum * itemSize.x, row * itemSize.y, 0f) + offset;
            }
            else
            {
                int colum = tailID % m_Line;
                int row = tailID / m_Line;

                t.localPosition = new Vector3(colum * itemSize.x, -row * itemSize.y, 0f) + offset;
            }
            ItemUpdate(t, tailID);

            mChildren.Sort(UIGrid.SortByName);
            mScroll.UpdateScrollbars(true);
            mScroll.restrictWithinPanel = false;
            mScroll.dragEffect = DragEffect;
        }
        else
        {
            Transform   t = mChildren[i_index];
            int         colum = i_index % m_Line;
            int         row = i_index / m_Line;
            // row and colum swap roles here in horizontal mode, which yields the same position as
            // Reposition: x from i_index / m_Line and y from i_index % m_Line.
            if (mHorizontal)
                t.localPosition = new Vector3(row * itemSize.x, colum * itemSize.y, 0f) + offset;
            else
                t.localPosition = new Vector3(colum * itemSize.x, -row * itemSize.y, 0f) + offset;

            ItemUpdate(t, i_index);

            mChildren.Sort(UIGrid.SortByName);
            mScroll.UpdateScrollbars(true);
            mScroll.restrictWithinPanel = false;
            mScroll.dragEffect = DragEffect;
        }
    }
}
