/*
 * The map screen. currentUI stacks the panels open over it and mapPanel names the one in front.
 * Equipping or unequipping an item refreshes the level screen's item slots.
 */
using System.Collections.Generic;
using UnityEngine;
using EnumStorage;

public class UIMapHandle : MonoBehaviour {
	public static UIMapHandle Instance { get; private set; }

	public MAP_PANEL_UI mapPanel = MAP_PANEL_UI.LEVEL;
	public Stack<MAP_PANEL_UI> currentUI = new Stack<MAP_PANEL_UI>();
	public UILevelHandle uiLevelHandle;

	void Awake(){
		if (Instance == null)
			Instance = this;
	}

	public void OnUseItemSuccess(){
		uiLevelHandle.OnRefreshItemUse();
	}

	public void OnUnUseItemSuccess(){
		uiLevelHandle.OnRefreshItemUse();
	}
}
