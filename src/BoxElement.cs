/*
 * Groups the inspector references for one box slot: its button, timer display and free panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
class BoxElement {

	public string BoxName;

	[HideInInspector]public Box Box;

	public Button BoxPanel;

	public GameObject TimeGameObject;

	public Text CurrentTimeText;

	public GameObject FreePanel;
	public Text CurrentXText;
}
