// Stand-in for NGUI's UIWidgetContainer (NGUI not available here): the empty base NGUI gives its grids, tables, buttons,
// toggles and progress bars.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
