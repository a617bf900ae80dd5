/// <summary>
/// Container laid out horizontally with a fixed spacing between children.
/// </summary>
public class UIHorizontalLayout : UIAbstractContainer {
    public UIHorizontalLayout(int spacing) : base(UILayoutType.Horizontal) {
        _spacing = spacing;
    }
}
