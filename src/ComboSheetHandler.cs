using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class ComboSheetHandler : MonoBehaviour
{
	UIScrollList _list;
	Renderer _top;
	Renderer _bottom;

	public static ComboSheetHandler Instance { get { return _instance; } }
	static ComboSheetHandler _instance;
	
	void Awake()
	{
		_instance = this;

		_fields = GetComponentsInChildren<SpriteText>().ToList();
		_top = transform.Find("Top").GetComponent<Renderer>();
		_bottom = transform.Find("Bottom").GetComponent<Renderer>();
		_list = GetComponentInChildren<UIScrollList>();

		Debug.Log(_list);
	}

	void Update()
	{
		// Scroll position runs from 0 at the top to 1 at the bottom; the fade cover at the reached
		// end is hidden and the other one shown.
		if(_list.ScrollPosition <= 0) {
			_top.enabled = false;
			_bottom.enabled = true;
		}
		else if(_list.ScrollPosition >= 1.0f) {
			_bottom.enabled = false;
			_top.enabled = true;
		}
		else {
			_top.enabled = true;
			_bottom.enabled = true;
		}
	}

	List<SpriteText> _fields;

	void Start()
	{
		UpdateValues();
	}

	public void UpdateValues()
	{
		
		// Each field's grandparent name selects an odds-sheet section; fields whose section is
		// absent are skipped.
		foreach(SpriteText field in _fields.Where(field => OddsEngine.Instance.OddsSheet.Element(field.transform.parent.parent.name) != null))
		{
			// Formatting with N0 adds the device's group separators and no decimals, e.g. 1500 shows
			// as "1,500".
			field.Text = ((int)((OddsEngine.Instance.OddsSheet.Element(field.transform.parent.parent.name).Element("values")).Element(field.name))).ToString("N0");
		}
	}
}
