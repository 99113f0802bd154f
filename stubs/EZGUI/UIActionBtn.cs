// Stand-in for the EZ GUI kit: the action button (a UIButton).
public class UIActionBtn : UIButton
{
}
