/// <summary>
/// Declares enums for change direction and cycling modes and for transform spaces.
/// </summary>
public enum ChangeType
{
    StartToEnd,
    StartToEndCycled,
    PingPong,
    PingPongCycled,
    EndToStart,
    EndToStartCycled,
    None
}

public enum TransformSpace
{
    Local,
    Parent,
    World
}
