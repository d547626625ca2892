/*
 * Gathers the text fields under this object into one XML element on a submit press. That element
 * is then converted to a JSON string.
 */
using UnityEngine;
using System.Xml.Linq;
using Newtonsoft.Json;

public class FormHandler : MonoBehaviour
{
	[SerializeField]
	UIButton _submitButton;
	UITextField[] _fields;

	void Awake()
	{
		_submitButton.AddInputDelegate(TouchDelegate);
		_fields = GetComponentsInChildren<UITextField>();
	}
	
	private void TouchDelegate(ref POINTER_INFO ptr)
	{
		switch (ptr.evt) {
			case POINTER_INFO.INPUT_EVENT.PRESS :
				SerializeForm();
				break;
		}
	}

	public void SerializeForm()
	{
		XElement data = new XElement("data");
		foreach(UITextField field in _fields)
		{
			// Each element is named after its field with "Field" removed, e.g. "EmailField"
			// becomes "Email". SetElementValue replaces an element that has the same name, so the
			// last such field wins.
			data.SetElementValue(field.name.Replace("Field", string.Empty), field.Text);
		}

		string serialized = JsonConvert.SerializeXNode(data);
	}
}
