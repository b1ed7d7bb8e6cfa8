/// <summary>
/// Eases a transition: maps its progress s, from 0 to 1, to how far along it shows.
/// </summary>
public delegate float ShapeFunction (float s);

/// <summary>
/// Hands control on once an effect is done (GameboardEffects.AssemblyComplete).
/// </summary>
public delegate void ControlHandler ();
