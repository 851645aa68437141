using UnityEngine;

/// <summary>
/// 화면 드래그 입력값 (InGameTouch 가 채우고 FPScontroller 가 시선 회전에 쓴다)
/// </summary>
public class FPSMouseInputValue : MonoSingletone<FPSMouseInputValue>
{
    public class MyTouch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public float sensitiveMin = 0.05f;
    public float sensitiveMax = 0.5f;

    public bool isDrag;
    public Vector2 positionMouse;
    public Vector3 deltaMouse;
    public float deltaRatio = 0.2f;

    // 옵션의 감도 (0~100) 적용
    public void SetSensitive()
    {
        deltaRatio = Mathf.Lerp(sensitiveMin, sensitiveMax, MonoSingletone<PlayInformation>.Instance.MouseSensitive * 0.01f);
    }
}
