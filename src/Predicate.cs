/// <summary>
/// A parameterless condition check; unlike System.Predicate&lt;T&gt;, it takes no argument.
/// </summary>
public delegate bool Predicate();
