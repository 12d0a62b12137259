/// <summary>
/// A parameterless callback type returning nothing; Profile's level-up handler has this signature.
/// </summary>
public delegate void PlayerHandler();
