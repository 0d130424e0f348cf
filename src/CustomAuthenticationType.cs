/// <summary>
/// Backed by a byte, so every value must fit within 0 to 255.
/// </summary>
public enum CustomAuthenticationType : byte
{
    Custom = 0, 
    Steam = 1, 
    Facebook = 2 ,
    None = byte.MaxValue  // pun's "Disable Auth Values" is "-1", turned into a byte: "255"
}
