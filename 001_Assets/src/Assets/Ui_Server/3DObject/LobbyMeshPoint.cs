using UnityEngine;

// 로비 3D 총기 표시용 메시 기준점 (Ui_3DObject 가 위치와 회전을 맞춘다)
public class LobbyMeshPoint : MonoBehaviour
{
}
