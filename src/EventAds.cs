/// <summary>
/// A callback type that takes nothing and returns nothing.
/// </summary>
public delegate void EventAds();
