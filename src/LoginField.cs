/*
 * Makes a text field act as a labelled login input. The field's starting text serves as a
 * placeholder that clears on focus and returns when the field is left empty. Password fields get
 * masked only while the user types.
 */
using UnityEngine;

public class LoginField : MonoBehaviour
{
	[SerializeField]
	bool _isPass;
	UITextField _field;
	string _originalLabel;

	void Awake()
	{
		_field = GetComponent<UITextField>();
		_field.AddFocusDelegate(FocusDelegate);
		_originalLabel = _field.text;
		_field.AddCommitDelegate(Commit);
	}

	void Commit(IKeyFocusable control)
	{
		// When the field is committed empty, masking is turned off and the label restored.
		// Otherwise the label would show as hidden characters.
		if(_field.Text == string.Empty) {
			_field.password = false;
			_field.spriteText.password = false;
			_field.Text = _originalLabel;
		}
	}

	void FocusDelegate(UITextField field)
	{
		// The placeholder is cleared only when it is still the text shown. Text the user typed
		// stays in place.
		if(field.Text == _originalLabel)
			field.Text = string.Empty;
		if(_isPass) {
			field.password = true;
			field.spriteText.password = true;
		}
	}
}
