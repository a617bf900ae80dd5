/*
 * Declares a UIDialog subclass with no members, so it behaves exactly as the base dialog.
 */
using UnityEngine;

public class UIBridgeBuildingDialog : UIDialog
{
}
