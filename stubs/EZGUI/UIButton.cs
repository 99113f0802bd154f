// Stand-in for the EZ GUI kit: buttons.
using System;
using System.Reflection;
using UnityEngine;

public class UIButton : MonoBehaviour, IUIObject
{
	public enum CONTROL_STATE
	{
		NORMAL,
		ACTIVE,
		DISABLED
	}

	public string text = "";
	public CONTROL_STATE controlState = CONTROL_STATE.NORMAL;
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public bool hidden;
	public float width;
	public float height;
	public Camera renderCamera;

	private EZInputDelegate inputDelegate;

	// The button that the finger came down on (EZ GUI's UI manager keeps it while the finger is down).
	private static UIButton touched;

	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	public Vector2 TopLeft
	{
		get { return new Vector2(-width / 2f, height / 2f); }
	}

	public Vector2 BottomRight
	{
		get { return new Vector2(width / 2f, -height / 2f); }
	}

	void Awake()
	{
		UpdateCamera();
	}

	void Start()
	{
		UpdateCamera();
	}

	public void SetControlState(CONTROL_STATE s)
	{
		controlState = s;
	}

	public void Hide(bool tf)
	{
		hidden = tf;
	}

	public void SetCamera(Camera c)
	{
		renderCamera = c;
	}

	public void UpdateCamera()
	{
		if (renderCamera == null)
		{
			renderCamera = Camera.main;
		}
	}

	public void SetInputDelegate(EZInputDelegate del)
	{
		inputDelegate = del;
	}

	public void AddInputDelegate(EZInputDelegate del)
	{
		inputDelegate += del;
	}

	public void RemoveInputDelegate(EZInputDelegate del)
	{
		inputDelegate -= del;
	}

	// A tap on the button: the input delegates hear it, then an enabled, shown button invokes its method.
	// A button scaled to zero has no area on screen, so no tap reaches it.
	public void Press()
	{
		if (transform.lossyScale == Vector3.zero)
		{
			return;
		}
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
		if (inputDelegate != null)
		{
			inputDelegate(ref ptr);
		}
		if (controlState == CONTROL_STATE.DISABLED || hidden || scriptWithMethodToInvoke == null || string.IsNullOrEmpty(methodToInvoke))
		{
			return;
		}
		for (Type t = scriptWithMethodToInvoke.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo method = t.GetMethod(methodToInvoke, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (method != null)
			{
				method.Invoke(scriptWithMethodToInvoke, null);
				return;
			}
		}
		Debug.LogError("Trying to Invoke method: " + scriptWithMethodToInvoke.GetType().Name + "." + methodToInvoke + " couldn't be called.");
	}

	// EZ GUI's UI manager, before the scripts' Update: a finger that comes down on an enabled, shown button drags from it
	// while it moves (the button's input delegates hear DRAG from a touch pointer) and taps it when lifted over it.
	internal static void DeliverTouches(Touch[] touches)
	{
		if (touches.Length != 1)
		{
			return;
		}
		UIButton under = ButtonAt(touches[0].position);
		if (touches[0].phase == TouchPhase.Began)
		{
			touched = under;
		}
		else if (touches[0].phase == TouchPhase.Moved && touched != null && touched.inputDelegate != null)
		{
			POINTER_INFO ptr = new POINTER_INFO();
			ptr.evt = POINTER_INFO.INPUT_EVENT.DRAG;
			ptr.type = POINTER_INFO.POINTER_TYPE.TOUCHPAD;
			touched.inputDelegate(ref ptr);
		}
		else if (touches[0].phase == TouchPhase.Ended)
		{
			if (touched != null && touched == under)
			{
				touched.Press();
			}
			touched = null;
		}
	}

	// The enabled, shown button whose rectangle, as its camera shows it, holds the screen point.
	static UIButton ButtonAt(Vector2 point)
	{
		foreach (UIButton button in FindObjectsOfType(typeof(UIButton)))
		{
			if (button.controlState == CONTROL_STATE.DISABLED || button.hidden || button.renderCamera == null || button.transform.lossyScale == Vector3.zero)
			{
				continue;
			}
			Vector3 topLeft = button.renderCamera.WorldToScreenPoint(button.transform.TransformPoint(button.TopLeft));
			Vector3 bottomRight = button.renderCamera.WorldToScreenPoint(button.transform.TransformPoint(button.BottomRight));
			if (point.x >= topLeft.x && point.x <= bottomRight.x && point.y >= bottomRight.y && point.y <= topLeft.y)
			{
				return button;
			}
		}
		return null;
	}
}
