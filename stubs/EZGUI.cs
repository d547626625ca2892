// Stand-in for the EZ GUI plug-in: pointer input, controls (buttons, tabs, radio buttons,
// sliders, text fields), sprite text, panels, the UI manager and scroll lists. Nothing is drawn;
// the host hands a control its pointer events with UIControl.OnInput.
using System.Collections.Generic;
using UnityEngine;

public struct POINTER_INFO
{
    public enum INPUT_EVENT
    {
        PRESS,
        RELEASE,
        TAP,
        RELEASE_OFF,
        DRAG
    }

    public INPUT_EVENT evt;
    public IUIObject targetObj;
    public Vector3 inputDelta;
}

public interface IUIObject
{
    string name { get; set; }
}

public interface IKeyFocusable
{
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public delegate void EZValueChangedDelegate(IUIObject obj);

public delegate void EZFocusDelegate(UITextField field);

public delegate void EZKeyboardCommitDelegate(IKeyFocusable control);

/// <summary>
/// What every control shares: enabling, input and value-changed delegates, and the inspector
/// wiring of a method to call on one event (a tap by default).
/// </summary>
public class UIControl : MonoBehaviour, IUIObject
{
    private readonly List<EZInputDelegate> _inputDelegates = new List<EZInputDelegate>();
    private readonly List<EZValueChangedDelegate> _changeDelegates = new List<EZValueChangedDelegate>();
    public bool controlIsEnabled = true;
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";
    public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;

    public void AddInputDelegate(EZInputDelegate del)
    {
        _inputDelegates.Add(del);
    }

    public void AddValueChangedDelegate(EZValueChangedDelegate del)
    {
        _changeDelegates.Add(del);
    }

    /// <summary>
    /// Host API: a pointer event reaches this control. Ignored while it is disabled or inactive.
    /// </summary>
    public void OnInput(POINTER_INFO ptr)
    {
        if (!controlIsEnabled || !gameObject.activeInHierarchy) return;
        ptr.targetObj = this;
        foreach (var del in _inputDelegates.ToArray())
            del(ref ptr);
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) Tapped();
        if (ptr.evt == whenToInvoke && scriptWithMethodToInvoke != null && methodToInvoke != "")
            Engine.Invoke(scriptWithMethodToInvoke, methodToInvoke);
    }

    protected virtual void Tapped()
    {
    }

    protected void ValueChanged()
    {
        foreach (var del in _changeDelegates.ToArray())
            del(this);
    }
}

public class UIButton : UIControl
{
}

public class UIButton3D : UIControl
{
}

public class UIPanelTab : UIControl
{
    public bool Value;

    protected override void Tapped()
    {
        Value = true;
    }
}

public class UIRadioBtn : UIControl
{
    private bool _value;

    public bool Value
    {
        get { return _value; }
        set
        {
            _value = value;
            ValueChanged();
        }
    }

    protected override void Tapped()
    {
        Value = true;
    }
}

public class UISlider : UIControl
{
    private float _value;
    public float defaultValue;

    public float Value
    {
        get { return _value; }
        set
        {
            _value = value;
            ValueChanged();
        }
    }
}

/// <summary>
/// A tap gives it focus and opens the on-screen keyboard; what the player types is committed
/// when the keyboard closes.
/// </summary>
public class UITextField : UIControl, IKeyFocusable
{
    private readonly List<EZFocusDelegate> _focusDelegates = new List<EZFocusDelegate>();
    private readonly List<EZKeyboardCommitDelegate> _commitDelegates = new List<EZKeyboardCommitDelegate>();
    private TouchScreenKeyboard _keyboard;
    public string text = "";
    public bool password;
    public SpriteText spriteText;

    public string Text
    {
        get { return text; }
        set
        {
            text = value;
            if (spriteText != null) spriteText.Text = value;
        }
    }

    public void AddFocusDelegate(EZFocusDelegate del)
    {
        _focusDelegates.Add(del);
    }

    public void AddCommitDelegate(EZKeyboardCommitDelegate del)
    {
        _commitDelegates.Add(del);
    }

    protected override void Tapped()
    {
        foreach (var del in _focusDelegates.ToArray())
            del(this);
        _keyboard = TouchScreenKeyboard.Open(Text);
    }

    private void Update()
    {
        if (_keyboard == null || !_keyboard.done) return;
        Text = _keyboard.text;
        _keyboard = null;
        foreach (var del in _commitDelegates.ToArray())
            del(this);
    }
}

public class SpriteText : MonoBehaviour
{
    public string Text = "";
    public bool password;
}

public class UIPanelBase : MonoBehaviour
{
    public bool showing;

    public void BringIn()
    {
        showing = true;
    }

    public void Dismiss()
    {
        showing = false;
    }
}

public class UIPanel : UIPanelBase
{
}

/// <summary>
/// Its first state is set by the scene; dismissing it does not deactivate the object.
/// </summary>
public class UIBistateInteractivePanel : UIPanelBase
{
    public enum STATE
    {
        SHOWING,
        HIDDEN
    }

    public STATE State
    {
        get { return showing ? STATE.SHOWING : STATE.HIDDEN; }
        set { showing = value == STATE.SHOWING; }
    }
}

public class UIPanelManager : MonoBehaviour
{
    // Brings in the child panel of that name and dismisses its siblings.
    public void BringIn(string panelName)
    {
        foreach (Transform child in transform)
        {
            var panel = child.GetComponent<UIPanelBase>();
            if (panel == null) continue;
            if (child.name == panelName) panel.BringIn();
            else panel.Dismiss();
        }
    }
}

public class UIManager
{
    private static readonly UIManager _instance = new UIManager();
    public readonly Camera[] uiCameras = new Camera[1];

    public static UIManager instance
    {
        get { return _instance; }
    }

    public void ReplaceCamera(int cameraIndex, Camera newCamera)
    {
        uiCameras[cameraIndex] = newCamera;
    }
}

public class UIScrollList : MonoBehaviour
{
    public float ScrollPosition;

    public void AddItem(GameObject item)
    {
        item.transform.parent = transform;
    }
}
