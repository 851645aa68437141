// Stand-in of NGUI's controls (UIButtonColor, UIButton, UIToggle, UIProgressBar, UISlider, UIPopupList, UIInput,
// UIGrid, UIScrollView, UIDragScrollView, UIEventTrigger), written from the game's calls: a tap (OnClick) runs a
// button's onClick, flips a toggle and opens a popup list (a tap on an item picks it), values fire onChange as NGUI
// does, a grid lays its children out; a drag (OnDrag, in screen pixels, one pixel a UI unit) moves a slider along its
// foreground widget and a scroll view by the finger's move (no momentum, no spring back); nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[StandIn]
public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public GameObject tweenTarget;
    [NonSerialized] protected State mState = State.Normal;

    public State state { get { return mState; } set { SetState(value, false); } }
    public virtual void SetState(State state, bool instant) { mState = state; }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    [SerializeField] protected string mNormalSprite;
    // Stands for the button's collider being enabled: NGUI's isEnabled switches the collider.
    [SerializeField] bool mColliderEnabled = true;

    UISprite sprite { get { return (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UISprite>(); } }

    public bool isEnabled
    {
        get { return enabled && mColliderEnabled; }
        set
        {
            if (isEnabled == value) return;
            mColliderEnabled = value;
            if (value && !enabled) enabled = true;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    public string normalSprite
    {
        get { Init(); return mNormalSprite; }
        set
        {
            Init();
            mNormalSprite = value;
            if (mState == State.Normal) SetSprite(value);
        }
    }

    void Awake() { Init(); }
    void Init()
    {
        UISprite s = sprite;
        if (string.IsNullOrEmpty(mNormalSprite) && s != null) mNormalSprite = s.spriteName;
    }

    public override void SetState(State state, bool instant)
    {
        base.SetState(state, instant);
        switch (state)
        {
            case State.Normal: SetSprite(mNormalSprite); break;
            case State.Hover: SetSprite(string.IsNullOrEmpty(hoverSprite) ? mNormalSprite : hoverSprite); break;
            case State.Pressed: SetSprite(string.IsNullOrEmpty(pressedSprite) ? mNormalSprite : pressedSprite); break;
            case State.Disabled: SetSprite(string.IsNullOrEmpty(disabledSprite) ? mNormalSprite : disabledSprite); break;
        }
    }

    void SetSprite(string name)
    {
        UISprite s = sprite;
        if (s != null && !string.IsNullOrEmpty(name)) s.spriteName = name;
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

[StandIn]
public class UIToggle : MonoBehaviour
{
    static readonly List<UIToggle> ms_listToggles = new List<UIToggle>();
    public static UIToggle current;

    public int group;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [NonSerialized] bool mIsActive = true;
    [NonSerialized] bool mStarted;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone) Set(value);
        }
    }

    void OnEnable() { ms_listToggles.Add(this); }
    void OnDisable() { ms_listToggles.Remove(this); }

    // As in NGUI, the first Start applies startsActive and fires onChange.
    void Start()
    {
        if (mStarted) return;
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    void OnClick() { if (enabled) value = !value; }

    void Set(bool state)
    {
        if (!mStarted) { mIsActive = state; startsActive = state; return; }
        if (mIsActive == state) return;
        if (group != 0 && state)
            foreach (UIToggle t in ms_listToggles.ToArray())
                if (t != null && t != this && t.group == group) t.Set(false);
        mIsActive = state;
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = null; }
    }
}

[StandIn]
public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] protected float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            mValue = v;
            if (current != null || !isActiveAndEnabled) return;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }
}

public class UISlider : UIProgressBar
{
    [SerializeField] protected UIWidget mFG;

    public UIWidget foregroundWidget { get { return mFG; } set { mFG = value; } }

    // Left to right along the foreground's width, as NGUI's slider follows the finger.
    void OnDrag(Vector2 delta)
    {
        if (enabled && mFG != null && mFG.width > 0) value = mValue + delta.x / mFG.width;
    }
}

[StandIn]
public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] string mSelectedItem;

    // As in NGUI, setting a value (even the same one) fires onChange.
    public string value
    {
        get { return mSelectedItem; }
        set
        {
            mSelectedItem = value;
            if (value == null || current == this) return;
            UIPopupList old = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = old; }
        }
    }
    public string selection { get { return value; } set { this.value = value; } }

    // As in NGUI, a tap opens the list (a button for each item), and a tap on an item picks it and closes the list.
    [NonSerialized] GameObject mChild;

    void OnClick()
    {
        if (!enabled) return;
        if (mChild != null) { Close(); return; }
        mChild = NGUITools.AddChild(gameObject);
        mChild.name = "Drop-down List";
        foreach (string item in items)
        {
            string st = item;
            GameObject go = NGUITools.AddChild(mChild);
            go.name = st;
            go.AddComponent<UILabel>().text = st;
            EventDelegate.Add(go.AddComponent<UIButton>().onClick, () => { Close(); value = st; });
        }
    }

    void Close()
    {
        Destroy(mChild);
        mChild = null;
    }
}

[StandIn]
public class UIInput : MonoBehaviour
{
    public static UIInput current;

    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] protected string mValue = "";

    public string value
    {
        get { return mValue; }
        set
        {
            value = value ?? "";
            if (mValue == value) return;
            mValue = value;
            Fire(onChange);
        }
    }

    // What NGUI does when the player presses return in the field.

    void Fire(List<EventDelegate> list)
    {
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(list); }
        finally { current = null; }
    }
}

[StandIn]
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;

    public static int SortByName(Transform a, Transform b) { return string.Compare(a.name, b.name, StringComparison.Ordinal); }

    void Start() { Reposition(); }

    // Lays the (active) children out from the top left, row by row (column by column when vertical).
    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform t in transform) if (t != null && (!hideInactive || t.gameObject.activeSelf)) list.Add(t);
        if (sorting == Sorting.Alphabetic) list = list.OrderBy(t => t.name, StringComparer.Ordinal).ToList();
        else if (sorting == Sorting.Horizontal) list = list.OrderBy(t => t.localPosition.x).ToList();
        else if (sorting == Sorting.Vertical) list = list.OrderByDescending(t => t.localPosition.y).ToList();
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
    }
}

[StandIn]
public class UIScrollView : MonoBehaviour
{
    public enum DragEffect { None, Momentum, MomentumAndSpring }

    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public bool restrictWithinPanel = true;
    [NonSerialized] bool mKept;
    [NonSerialized] Vector3 mStartPosition;
    [NonSerialized] Vector2 mStartOffset;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    void Awake() { Keep(); }
    void Keep()
    {
        if (mKept) return;
        mKept = true;
        mStartPosition = transform.localPosition;
        UIPanel p = panel;
        if (p != null) mStartOffset = p.clipOffset;
    }

    // Scrolls back to where the view started (NGUI: the content's top left).
    public void ResetPosition()
    {
        if (!isActiveAndEnabled) return;
        Keep();
        transform.localPosition = mStartPosition;
        UIPanel p = panel;
        if (p != null) p.clipOffset = mStartOffset;
    }

    public void UpdateScrollbars() { }
    public void UpdateScrollbars(bool recalculateBounds) { }

    // NGUI's MoveRelative: the view moves with the finger and its panel's clipping the other way.
    public void Drag(Vector2 delta)
    {
        if (!isActiveAndEnabled) return;
        Keep();
        transform.localPosition += (Vector3)delta;
        UIPanel p = panel;
        if (p != null) p.clipOffset -= delta;
    }
}

// NGUI's drag of a scroll view from a widget in it: the view it was given, else the one it lies in.
[StandIn]
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    void OnDrag(Vector2 delta)
    {
        UIScrollView view = scrollView != null ? scrollView : NGUITools.FindInParents<UIScrollView>(transform);
        if (enabled && view != null) view.Drag(delta);
    }
}

// NGUI's event trigger: runs its onPress delegates when its object is pressed.
[StandIn]
public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onPress = new List<EventDelegate>();

    void OnPress(bool pressed) { if (pressed && enabled) EventDelegate.Execute(onPress); }
}
