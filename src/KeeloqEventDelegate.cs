/*
 * Callback type carrying a received remote; CommandManager stores it for LearnDevices to consume.
 */
namespace RE434_Manager
{
    public delegate void KeeloqEvent(RemoteDevice device);
}
