/*
 * Contract for a filter whose two MatchesFilter overloads decide whether a device event or a
 * remote user passes, with its criteria exposed read-only.
 */
using System;
namespace RE434_Manager.Logic.Filter
{
    public interface IFilter
    {
        bool Output1 { get; }
        bool Output2 { get; }
        bool Output3 { get; }
        bool Output4 { get; }
        System.DateTime Start { get; }
        System.DateTime End { get; }
        bool IsActive { get; }
        string Text { get; }
        bool MatchesFilter(RemoteDeviceEvent action);
        bool MatchesFilter(RemoteDeviceUser user);
    }
}
