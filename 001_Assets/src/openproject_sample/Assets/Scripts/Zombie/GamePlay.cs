using UnityEngine;

/// <summary>
/// 스테이지 이벤트 연출 : 대화창, 환경광
/// </summary>
public class GamePlay : MonoSingletone<GamePlay>
{
    public float typeEffectSpeed = 0.03f;

    public static void SetAmbiantLight(Color kColor)
    {
        RenderSettings.ambientLight = kColor;
    }

    public void ShowDialog(Dialog.ePortraitKind kPortrait, AudioClip kAudio, string stName, string stText, float fDuration)
    {
        Dialog kDialog = UISingletone<Dialog>.Instance;
        if (kDialog == null)
            return;

        CancelInvoke("HideDialog");
        kDialog.Portrait = kPortrait;
        kDialog.NpcName = kPortrait;
        kDialog.Name = stName;
        kDialog.Show(true);
        kDialog.StartTypeEffect(stText, typeEffectSpeed);

        if (kAudio != null && AudioPlayer.Instance != null)
        {
            AudioPlayer.Instance.PlayOneShot(kAudio, 1.0f);
        }

        if (fDuration > 0f)
        {
            Invoke("HideDialog", fDuration);
        }
    }

    void HideDialog()
    {
        UISingletone<Dialog>.Instance.Show(false);
    }
}
