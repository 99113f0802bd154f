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
}
