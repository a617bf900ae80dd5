/// <summary>
/// Delegate that takes a friend id string and returns nothing.
/// </summary>
public delegate void someFunc(string friendId);
