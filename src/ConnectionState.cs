/// <summary>
/// Connection lifecycle states, numbered from Disconnected at 0 in declaration order.
/// </summary>
public enum ConnectionState
{
    Disconnected = 0, 
    Connecting, 
    Connected, 
    Disconnecting, 
    InitializingApplication
}
