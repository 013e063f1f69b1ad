/*
 * Adds no members; all behavior comes from PanelTransitions.
 */
using UnityEngine;

public class PanelLoading : PanelTransitions
{

}
