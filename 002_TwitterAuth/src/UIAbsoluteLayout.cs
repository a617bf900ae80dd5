/*
 * Marks a container that uses the absolute layout type.
 */
using UnityEngine;

public class UIAbsoluteLayout : UIAbstractContainer {
    public UIAbsoluteLayout() : base(UILayoutType.AbsoluteLayout) {
    }
}
