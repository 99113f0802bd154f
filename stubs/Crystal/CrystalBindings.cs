// Stand-in for the Chillingo Crystal SDK: its social UI, recorded as active or not.
public class CrystalBindings
{
	public static bool CrystalUIActive;

	public static void ActivateCrystalUI()
	{
		CrystalUIActive = true;
	}

	public static void DeactiveCrystalUI()
	{
		CrystalUIActive = false;
	}
}
