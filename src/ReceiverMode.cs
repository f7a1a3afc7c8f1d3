/*
 * Receiver modes CommandManager switches between: Keeloq while learning remotes, Daimonion at
 * startup and after learning.
 */
namespace RE434_Manager
{
    public enum ReceiverMode
    {
        Keeloq,
        Daimonion
    }
}
