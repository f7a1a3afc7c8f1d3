/*
 * Keeps remote-device users in a filtered binding list, re-sorting it whenever a user's
 * VisibleIndex property changes and giving users whose VisibleIndex is 0 the lowest number not yet
 * taken.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RE434_Manager.Logic.Filter
{
    public class UserList : FilteredBindingList<RemoteDeviceUser>
    {
        public UserList()
        {
            AutoSortOnChanges = true;
            this.ListChanged += new ListChangedEventHandler(UserList_ListChanged);
        }

        void UserList_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only an item change to VisibleIndex triggers Sort; changes to other properties, and
            // items being added or removed, leave the order as it is.
            if (e.ListChangedType == ListChangedType.ItemChanged && e.PropertyDescriptor.Name == "VisibleIndex" && AutoSortOnChanges)
                this.Sort();
        }

        public void AssignAutomaticNumbers()
        {
            bool autoSort = AutoSortOnChanges;
            // Auto-sort is paused so that numbering each user does not re-sort the list mid-loop,
            // and a snapshot copy is iterated rather than the live list.
            AutoSortOnChanges = false;
            foreach (RemoteDeviceUser user in new List<RemoteDeviceUser>(this))
            {
                // A value of 0 marks an unnumbered user; e.g. with 1 and 3 taken, the first
                // unnumbered user gets 2 and the next gets 4.
                if (user.VisibleIndex == 0)
                    user.VisibleIndex = NextFreeNumber;
            }
            if (autoSort)
            {
                AutoSortOnChanges = true;
                Sort();
            }
        }

        public bool IsFreeNumber(UInt16 index)
        {
            foreach (RemoteDeviceUser user in this)
            {
                if (user.VisibleIndex == index)
                {
                    return false;
                }
            }
            return true;
        }

        private UInt16 NextFreeNumber
        {
            get
            {
                // Scans upward from 1, so 0 is never handed out, and each candidate rescans the
                // whole list.
                UInt16 val = 1;
                while (!IsFreeNumber(val))
                {
                    val++;
                }
                return val;
            }
        }
    }
}
