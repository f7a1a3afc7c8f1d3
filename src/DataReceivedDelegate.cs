/*
 * Callback type for raw received bytes; CommandManager logs them as progress text.
 */
using System.Collections.Generic;

namespace RE434_Manager
{
    public delegate void DataReceivedEvent(List<byte> bytes);
}
