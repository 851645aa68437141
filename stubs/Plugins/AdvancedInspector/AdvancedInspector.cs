// Stand-in for the AdvancedInspector editor plug-in, written from the game's calls (not the maker's code).
// Its attributes only steer Unity's inspector, so here they hold their arguments and do nothing.
using System;

namespace AdvancedInspector
{
    public class InspectAttribute : Attribute
    {
        public InspectAttribute() { }
        public InspectAttribute(int priority) { Priority = priority; }
        public InspectAttribute(string methodName) { MethodName = methodName; }
        public InspectAttribute(string methodName, int priority) { MethodName = methodName; Priority = priority; }
        public string MethodName { get; private set; }
        public int Priority { get; private set; }
    }

    public class ExpandableAttribute : Attribute
    {
        public ExpandableAttribute() { }
        public ExpandableAttribute(bool expanded) { Expanded = expanded; }
        public bool Expanded { get; private set; }
    }

    public class AdvancedInspectorAttribute : Attribute
    {
        public AdvancedInspectorAttribute() { }
        public AdvancedInspectorAttribute(bool inspectDefaultItems) { InspectDefaultItems = inspectDefaultItems; }
        public bool InspectDefaultItems { get; private set; }
    }

    public class RestrictAttribute : Attribute
    {
        public RestrictAttribute(string methodName) { MethodName = methodName; }
        public string MethodName { get; private set; }
    }

    public class DescriptorAttribute : Attribute
    {
        public DescriptorAttribute(string methodName) { MethodName = methodName; }
        public string MethodName { get; private set; }
    }

    public class CreateDerivedAttribute : Attribute
    {
    }

    public abstract class ComponentMonoBehaviour : UnityEngine.MonoBehaviour
    {
    }
}
