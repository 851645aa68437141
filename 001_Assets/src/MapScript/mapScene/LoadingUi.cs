/*
 * Shows a random loading tip each time the panel is enabled, looking up a tip key and converting
 * it to display text.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingUi : UISingletone<LoadingUi>
{
	[SerializeField]
	private UILabel labelTip;

	private Dictionary<int, string> tipText;
	public LoadingUi()
	{
		tipText = new Dictionary<int, string>
		{
			{0, string.Empty},
			{1, "Game_Tip_1"},
			{2, "Game_Tip_2"},
			{3, "Game_Tip_3"},
			{4, "Game_Tip_4"},
			{5, "Game_Tip_5"},
			{6, "Game_Tip_6"},
			{7, "Game_Tip_7"},
			{8, "Game_Tip_8"},
			{9, "Game_Tip_9"},
			{10, "Game_Tip_10"}
		};
	}
	void OnEnable()
	{
		// The int Random.Range excludes its max, so rand is 1 to 10 and the empty entry at key 0
		// is never picked.
		int rand = Random.Range(1, 11);
		labelTip.text = tipText[rand].Convert();
	}
}
