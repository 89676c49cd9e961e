/*
 * Bundles an id with text, image, button and transform references; [Serializable] lets Unity store
 * and edit instances as fields in the Inspector.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
[Serializable]
public class WeapItem
{
	public DataType id;
	public Text nameText;
	public Text numText;
	public Image timerIcon;
	public RawImage icon;
	public Transform obj;
	public Transform effectPoint;
	public Transform onIcon;
	public Transform offIcon;
	public Transform emptyIcon;
	public Button selectBtn;
	public Text weapNum_Left;
}
