/*
 * Base class for root singletons that walks its own child hierarchy, inactive objects included.
 * Through that walk it applies a language to every UiLabelLanguageOption, wakes UISingletoneBase
 * children and refreshes labels. Each language change first sets LanguageType on the shared string
 * table, then converts each label.
 */
using UnityEngine;
using AdvancedInspector;

public class MainBase<T> : MonoSingletone<T> where T : MonoBehaviour {

	public void SetLanguage(eLanguageType languageoption)
    {
		MonoSingletone<TableIndex>.GInstance.tableString.LanguageType = languageoption;
        var dataList = gameObject.GetComponentsInChildren<UiLabelLanguageOption>( true );
        foreach( var data in dataList )
        {
            data.Convert( languageoption );
        }
    }

	/// <summary>
	/// Unlike SetLanguage, this passes the table, so each label takes its text straight from the
	/// table instead of from its cached options.
	/// </summary>
	public void SetLanguageTable(eLanguageType languageoption)
	{
		var stringHelper = MonoSingletone<TableIndex>.GInstance.tableString;
		
		MonoSingletone<TableIndex>.GInstance.tableString.LanguageType = languageoption;
		var dataList = gameObject.GetComponentsInChildren<UiLabelLanguageOption>( true );
		foreach( var data in dataList )
		{
			data.Convert( languageoption , stringHelper);
		}
	}

    public void AwakeAllSingletoneBase()
    {
        var list = gameObject.GetComponentsInChildren <UISingletoneBase>(true);
        foreach (var data in list)
        {
            data.CallAwake();
        }
    }

    public void ExpandFontTexture()
    {
        UILabel[] labelList = gameObject.GetComponentsInChildren<UILabel>(true);
        foreach( UILabel label in labelList ) {
            // Setting each label to empty and back makes it process the same text again.
            string oldText = label.text;
            label.text = string.Empty;
            label.text = oldText;
        }
    }
}
