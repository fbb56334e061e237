/// <summary>
/// Identifies characters by name, with None as the no-character value.
/// </summary>
public enum CharacterID
{
    None,
    Sazhik,
    Lapa,
    Shurup,
    Noodle,
    Gonya,
    Gorchica
}
