using UnityEngine;

namespace Assets.Plugins
{
    public static class TransformExtensions
    {
        // 프리팹을 자식으로 생성한다 (ExampleController)
        public static GameObject InstantiateAsChild(this Transform parent, GameObject prefab, string name, Vector3 localPosition)
        {
            GameObject child = Object.Instantiate(prefab) as GameObject;
            child.name = name;
            child.transform.parent = parent;
            child.transform.localPosition = localPosition;
            return child;
        }
    }
}
