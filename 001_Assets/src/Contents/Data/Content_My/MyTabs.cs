/*
 * Declares three tab values plus callback types for item updates and finished repositioning.
 */
using UnityEngine;

using AdvancedInspector;

[Descriptor("GetDescriptor")]
public enum MyTabs
{
    TabA,
    TabB,
    TabC,
}

public delegate void onItemUpdate(Transform item, int itemIndex);
public delegate void onRepositionComplete();
