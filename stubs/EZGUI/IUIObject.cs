// Stand-in for the EZ GUI kit: the interface of controls that take input delegates.
public interface IUIObject
{
	void AddInputDelegate(EZInputDelegate del);
	void RemoveInputDelegate(EZInputDelegate del);
}
