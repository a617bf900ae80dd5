/// <summary>
/// Container laid out vertically with a fixed spacing between children.
/// </summary>
public class UIVerticalLayout : UIAbstractContainer {
    public UIVerticalLayout(int spacing) : base(UILayoutType.Vertical) {
        _spacing = spacing;
    }
}
