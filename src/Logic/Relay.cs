/*
 * Relay outputs as bit flags, so several combine into one byte by OR.
 */
namespace RE434_Manager.Logic
{
    public enum Relay
    {
        None = 0,
        Relay1 = 1,
        Relay2 = 2,
        Relay3 = 4,
        Relay4 = 8
    }
}
