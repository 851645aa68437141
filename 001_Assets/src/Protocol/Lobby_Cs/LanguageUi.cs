/*
 * One button in the language picker. Set maps an integer to eLanguageType, attaches a press-up
 * handler, and picks the flag sprite and the language's own name for the label; a click saves that
 * language through GameOption.
 */
using UnityEngine;

[System.Serializable]
public class LanguageUi : MonoBehaviour
{
    [SerializeField]
    public UILabel labelArea;

    public UIButton btnArea;

    eLanguageType LanguageIndex;

    public void Set(int index)
    {
        LanguageIndex = (eLanguageType)index;

        UiEvent.Attach(btnArea, OnClickSelect, UiEvent.eEventType.PressUp);

        // Values without a case leave the sprite and label as they were.
        switch (LanguageIndex)
        {
            case eLanguageType.English:
                btnArea.normalSprite = "Language_English";
                labelArea.text = "English";
                break;

            case eLanguageType.German:
                btnArea.normalSprite = "Language_Germany";
                labelArea.text = "Deutsch";
                break;

            case eLanguageType.Korea:
                btnArea.normalSprite = "Language_Korea";
                labelArea.text = "한국어";
                break;
            case eLanguageType.Spanish:
                btnArea.normalSprite = "Language_Spain";
                labelArea.text = "Español";
                break;
            case eLanguageType.Russia:
                btnArea.normalSprite = "Language_Russia";
                labelArea.text = "pусский";
                break;
            case eLanguageType.Indonesia:
                btnArea.normalSprite = "Language_Indonesia";
                labelArea.text = "indonesia";
                break;
        }
    }

    void OnClickSelect(UiEvent evt)
    {
        // Saves the language stored by the most recent Set call.
        UISingletone<GameOption>.Instance.SaveLanguage(LanguageIndex);
	}
}
