// Scene 0, the intro: IntroMain with its login buttons and debug label, the intro notice, the quit popup, and the
// tables, the device and platform faces and the player's data that the lobby keeps.
using UnityEngine;

public static partial class Scenes
{
    static void Intro()
    {
        Common();
        if (PlayInformation.Instance == null) Root<PlayInformation>("PlayInformation");
        IntroMain kIntro = Root<IntroMain>("IntroMain");
        Button(kIntro, "BtnGuest", kIntro, "OnClickGuestLogin");
        Button(kIntro, "BtnObsanor", kIntro, "OnClickObsanorLogin");
        Child<UILabel>(kIntro, "LabelDebug");

        PagaIntroNotice kNotice = Root<PagaIntroNotice>("IntroNotice");
        Child<UILabel>(kNotice, "Title");
        Child<UIButton>(kNotice, "Btn_Ok");
        Child<UIButton>(kNotice, "Btn_No");
        Child<UIButton>(kNotice, "Btn_Retry");
        Root<CommonPopup>("CommonPopup");
    }

    // A button whose onClick calls a method of a scene object, as the scene's EventDelegate holds it.
    public static UIButton Button(Component parent, string name, MonoBehaviour target, string method)
    {
        UIButton kButton = Child<UIButton>(parent, name);
        EventDelegate.Add(kButton.onClick, new EventDelegate(target, method));
        return kButton;
    }
}
