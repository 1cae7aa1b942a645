/*
 * UI tab button that passes pointer click, enter and exit events to its TabGroup, along with
 * itself. It carries a list of Constraction assets, child GroupButtons and a parent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GroupButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler {
	public TabGroup            tabGroup;
	public Image               Background;
	public bool                First;
	
	public List<Constraction>  Buildings;
	public List<GroupButton>   Pages;
	public GroupButton parent;
	public void Start() {
		// Start replaces any Inspector value with this object's Image component.
		Background = GetComponent<Image>();
	}

	public void OnPointerClick(PointerEventData eventData) {
		tabGroup.OnTabSelected(this);
	}

	public void OnPointerEnter(PointerEventData eventData) {
		tabGroup.OnTabEnter(this);
	}

	public void OnPointerExit(PointerEventData eventData) {
		tabGroup.OnTabExit(this);
	}
}
