/*
 * Shows a grid of buttons, one per entry in dataL; each button adds the number typed in the input
 * field to a player value. The constructor fixes the list order, OnOpen builds or reuses one item
 * per entry, and OnClickToolBtn uses the button index to pick the target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ToolsMediator : UIMediator
{
	private GridLayoutGroup grid;
	private ToolItem toolItem;
	private InputField MInputField;
	/// <summary>
	/// Order matters: indices 0–7 are weapons, and 8 and 9 are GoldBest and Gold.
	/// </summary>
	private List<DataType> dataL;
	private List<ToolItem> allItems;
	private Button Button_Back;
	
	public ToolsMediator()
	{
		List<DataType> list = new List<DataType>();
		list.Add(DataType.Pistol);
		list.Add(DataType.MachineGun);
		list.Add(DataType.Shotgun);
		list.Add(DataType.M16);
		list.Add(DataType.G_1911);
		list.Add(DataType.G_zuolun);
		list.Add(DataType.AK47);
		list.Add(DataType.TangMu);

        list.Add(DataType.GoldBest);
        list.Add(DataType.Gold);

		dataL = list;
		allItems = new List<ToolItem>();
	}
	
	public override void BindElement()
	{
		base.BindElement();
		grid = FindComponet<GridLayoutGroup>("Grid");
		toolItem = FindComponet<ToolItem>("Item");
		// The template stays hidden; only its clones show.
		toolItem.gameObject.SetActive(false);
		MInputField = FindComponet<InputField>("InputField");
		Button_Back = FindComponet<Button>("Button_Back");
		SetBtnFunc(Button_Back, delegate()
		{
			ToCloseMenu();
		});
	}
	
	public override void OnOpen()
	{
		base.OnOpen();
		for (int i = 0; i < dataL.Count; i++)
		{
			ToolItem item = GetItemOne(i);
			item.nameText.text = dataL[i].ToString();
			SetBtnFunc(item.btn, OnClickToolBtn, i);
		}
	}

	private void OnClickToolBtn(object obj)
	{
		int changeValue = 0;
		// Text that does not parse as an int adds 0.
		try
		{
			changeValue = int.Parse(MInputField.text);
		}
		catch (Exception)
		{
			changeValue = 0;
		}
		int id = (int)obj;
        // Example: input 50 on index 2 adds 50 fragments to Shotgun, while on index 9 it changes
        // Gold by 50 through ChangeData.
        if (id <= 7)
        {
            WeapData weapData = SingletonClass<PlayerData>.Instance.GetWeapData(dataL[id]);
            weapData.fragmentCount += changeValue;
            SingletonClass<PlayerData>.Instance.SetWeapData(weapData);
        }
        else
        {
            SingletonClass<PlayerData>.Instance.ChangeData(dataL[id], changeValue);
        }
		Singleton<UIManager>.Instance.ShowTips("+ " + changeValue);
    }
	
	/// <summary>
	/// Pools items. OnOpen asks for indices in order, so a new clone is made only when the index
	/// reaches the pool size, and reopening reuses the existing ones.
	/// </summary>
	private ToolItem GetItemOne(int index)
	{
		if (index >= allItems.Count)
		{
			ToolItem item = UnityEngine.Object.Instantiate<ToolItem>(toolItem);
			item.transform.SetParent(grid.transform);
			item.transform.localScale = Vector3.one;
			item.transform.localPosition = Vector3.zero;
			item.gameObject.SetActive(true);
			allItems.Add(item);
		}
		return allItems[index];
	}
}
