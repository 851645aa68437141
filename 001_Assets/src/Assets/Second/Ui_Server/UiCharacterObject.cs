/*
 * An empty singleton component with inspector support; it adds no behaviour of its own.
 */
using UnityEngine;
using AdvancedInspector;

[AdvancedInspector]
public class UiCharacterObject : MonoSingletone<UiCharacterObject> {
}
