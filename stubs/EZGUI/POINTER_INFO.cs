// Stand-in for the EZ GUI kit: the pointer event handed to input delegates.
public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		TAP,
		DRAG
	}

	public enum POINTER_TYPE
	{
		MOUSE,
		TOUCHPAD
	}

	public INPUT_EVENT evt;
	public POINTER_TYPE type;
}
