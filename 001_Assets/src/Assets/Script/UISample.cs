/*
 * A singleton panel that shows an Architecture's kind as both title and description. Start turns
 * off the CameraNavi UI flag and deactivates the panel. Show and Hide only toggle that flag, while
 * ShowActivity switches the object's active state and keeps IsShow in step.
 */
using UnityEngine;
using AdvancedInspector;

public class UISample : MonoSingletone<UISample> {

    public bool IsShow { get; set; }

    public UILabel labelTitle;
    public UILabel labelDesc;


	// Use this for initialization
	void Start () {
        ShowEnable(false);
        ShowActivity(false);
	}

    public void ShowEnable(bool bIs) {
        MonoSingletone<CameraNavi>.Instance.UiShow = bIs;
    }

    public void ShowActivity(bool bIs) {
        gameObject.SetActive( bIs);
        IsShow = bIs;
    }

    public void Show() {
        ShowEnable(true);
    }

    public void Hide() {
         ShowEnable(false);
    }
	
    public void Set(Architecture arche) {
        labelTitle.text = arche.Kind.ToString();
        labelDesc.text = arche.Kind.ToString();
    }
}
