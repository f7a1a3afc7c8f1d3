/*
 * Callback type for a received Transmission; CommandManager subscribes to it through
 * comm.TransmissionReceived.
 */
using RE434_Manager.Logic;

namespace RE434_Manager
{
    public delegate void TransmissionEvent(Transmission transmission);
}
