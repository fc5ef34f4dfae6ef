/// <summary>
/// Enumerates three states: unboxed, boxed, and a separate boxedVideo state.
/// </summary>
public enum BoxedType { unboxed, boxed, boxedVideo }
