/*
 * Keeps per-language text and font size for the UILabel on the same GameObject and applies them
 * when the language changes. Text comes either from the cached LanguageOption entries, which are
 * filled from the shared string table by key when needed, or directly from a table passed in.
 * MainBase calls both Convert overloads on all of its children.
 */
using UnityEngine;
using System.Collections.Generic;
using AdvancedInspector;

public class UiLabelLanguageOption : MonoBehaviour {

    /// <summary>
    /// One row per language; a fontSize of 0 means the label keeps its current size.
    /// </summary>
    [System.Serializable]
    public class LanguageOption
    {
        public eLanguageType languageType;
        public int fontSize = 0;
		public string text;
    }
    
	public string key;
	public bool checkContents = false;
    /// <summary>
    /// The default list covers every eLanguageType except None, so a lookup for None finds no
    /// option.
    /// </summary>
    [Inspect]
    public List<LanguageOption> listOption = new List<LanguageOption>()
	{
		new LanguageOption(){ languageType = eLanguageType.English},
		new LanguageOption(){ languageType = eLanguageType.Korea},
		new LanguageOption(){ languageType = eLanguageType.Spanish},
		new LanguageOption(){ languageType = eLanguageType.German},
		new LanguageOption(){ languageType = eLanguageType.Russia},
		new LanguageOption(){ languageType = eLanguageType.Indonesia},
	};

	/// <summary>
	/// For each language, copies the table text into the matching option; empty or missing table
	/// entries leave that option unchanged.
	/// </summary>
	public void LoadFromTable()
	{
		var data = MonoSingletone<TableIndex>.GInstance.tableString.Get(key);
		if (data != null)
		{
            foreach (eLanguageType language in System.Enum.GetValues(typeof(eLanguageType)))
            {
                // Copied into a local so the lambda captures the value for this iteration.
                eLanguageType languageType = language;
                LanguageOption languageOption = listOption.Find(
                    (LanguageOption option) => {
                        return option.languageType == languageType;
                    });
                if( data.GetLanguage(languageType) != null && data.GetLanguage(languageType) != string.Empty )
                {
                    // Literal backslash-n sequences become real line breaks, so table text "A\nB"
                    // shows as two lines.
                    languageOption.text = data.GetLanguage(languageType).Replace("\\n", "\n");
                }
            }
		}
	}
    

    /// <summary>
    /// Clears the key and stores the label's current font size in every option, so the two-argument
    /// Convert later applies that size.
    /// </summary>
    public void SetDefault()
    {
        key = string.Empty;
        UILabel label = GetComponent<UILabel>();
        foreach( LanguageOption option in listOption )
        {
            option.fontSize = label.fontSize;
        }
    }

    /// <summary>
    /// Reads the text straight from the table given and ignores the cached option text. Does
    /// nothing when no option matches the language, and keeps the old label text when the key is
    /// not in the table.
    /// </summary>
    public void Convert(eLanguageType languageoption, StringTable table)
    {
        StringTable.StringInfo data = table.Get(key);

        LanguageOption option = listOption.Find(
            (LanguageOption findOption) => {
                return findOption.languageType == languageoption;
            });

        if (option != null)
        {
            UILabel label = GetComponent<UILabel>();

            if (data != null) label.text = data.GetLanguage(languageoption);
            if (option.fontSize != 0) {
                // The stored size passes through unchanged, for example 24 stays 24.
                label.fontSize = System.Convert.ToInt32(option.fontSize * 1.0f);
            }
        }
    }

    /// <summary>
    /// Uses the cached option text and loads from the table only when that text is empty. Labels
    /// with an empty key are skipped, and the font size is never changed here.
    /// </summary>
    public void Convert(eLanguageType languageoption)
    {
        if (key == string.Empty)
            return;

        UILabel label = GetComponent<UILabel>();
        LanguageOption option = listOption.Find(
            (LanguageOption findOption) => {
                return findOption.languageType == languageoption;
            });

        if (option != null)
        {
            if ( string.Empty == option.text )
            {
                LoadFromTable();

                // Finds the same list entry again, whose text LoadFromTable may have just filled.
                option = listOption.Find(
                    (LanguageOption findoption) => {
                        return findoption.languageType == languageoption;
                    });

            }
   
            // If the table had no text for this language, the label gets the option text that is
            // still empty.
            label.text = option.text;
        }
    }
}
