// Stand-in for the EZ GUI kit: the container of one scroll list item.
using UnityEngine;

public class UIListItemContainer : MonoBehaviour
{
}
