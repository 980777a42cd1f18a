/// <summary>
/// Two delegate types that take no arguments and return nothing.
/// </summary>
public delegate void FunsionAsix();
public delegate void OnButtonHandleEvent();
