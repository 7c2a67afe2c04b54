/// <summary>
/// Callback type for any parameterless method that returns a bool to its caller.
/// </summary>
public delegate bool TestDelegate();
