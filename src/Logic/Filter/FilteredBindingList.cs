using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RE434_Manager.Logic.Filter
{
    /// <summary>
    /// BindingList that shows only items matching the current filter, while innerList keeps every
    /// item.
    /// </summary>
    public class FilteredBindingList<T> : BindingList<T> where T : IComparable<T>
    {
        private List<T> innerList;
        private IFilter filter;
        private IFilter suspendedFilter;
        public bool AutoSortOnChanges { get; set; }

        public FilteredBindingList()
        {
            this.innerList = new List<T>();
            this.AutoSortOnChanges = false;
        }

        public FilteredBindingList(IList<T> list) : base(list)
        {
            this.innerList = new List<T>(list);
            this.AutoSortOnChanges = false;
        }

        /// <summary>
        /// Compares with CompareTo against all stored items, hidden ones included; for events that
        /// means the same event number, not the same object.
        /// </summary>
        public new bool Contains(T item)
        {
            foreach (T innerItem in this.innerList){
                if (innerItem.CompareTo(item) == 0){
                    return true;
                }
            }
            return false;
        }

        public new void Clear()
        {
            this.innerList.Clear();
            base.Clear();
        }

        public new bool Remove(T item)
        {
            // Removes from both lists; the result shows only whether the item was visible.
            this.innerList.Remove(item);
            return base.Remove(item);
        }

        public new void RemoveAt(int index)
        {
            // The index refers to the visible list, not innerList.
            T item = this[index];
            this.innerList.Remove(item);
            base.RemoveAt(index);
        }

        public new void Add(T item)
        {
            this.innerList.Add(item);
            // With auto-sort on, Sort rebuilds the visible list from innerList, so the filter
            // still applies.
            if (AutoSortOnChanges) {
                Sort();
            }
            else {
                if (MatchesFilter(item)) {              // Se o item não atende ao filtro atual não é adicionado a esta lista
                    base.Add(item);
                }
            }
        }

        // Muito mais eficiente do que ficar chamando Add um de cada vez (que além de ser mais demorado, vai ficar resortando e refiltrando a lista toda vez)
        public void AddRange(IEnumerable<T> list)
        {
            // Events are suppressed and auto-sort is turned off so the loop neither raises an
            // event nor re-sorts for each item; a single sort (with auto-sort on) and a single
            // reset follow at the end.
            this.RaiseListChangedEvents = false;
            bool needSort = this.AutoSortOnChanges;
            this.AutoSortOnChanges = false;

            foreach (T item in list){
                this.Add(item);
            }

            this.AutoSortOnChanges = needSort;
            if (needSort) {
                Sort();
            }
            this.RaiseListChangedEvents = true;
            TriggerListResetEvent();
        }

        public void ApplyFilter(IFilter filter)
        {
            this.filter = filter;
            ApplyFilter();
        }

        private void ApplyFilter()
        {
            this.RaiseListChangedEvents = false;
            // The base Clear is called, not the hidden Clear, so innerList is kept intact.
            base.Clear();
            foreach (var item in this.innerList) {
                if(MatchesFilter(item)){
                    base.Add(item);
                }
            }
            this.RaiseListChangedEvents = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, 0)); // Notifica eventos alterados de uma vez
        }

        private bool MatchesFilter(T item)
        {
            if(this.filter == null){
                return true;
            }

            if (item is RemoteDeviceUser) {
                if (this.filter.MatchesFilter(item as RemoteDeviceUser)) {
                    return true;
                }
            }
            else if(item is RemoteDeviceEvent) {
                if (this.filter.MatchesFilter(item as RemoteDeviceEvent)) {
                    return true;
                }
            }
            else {
                // Types the filter does not know always pass.
                return true;
            }
            return false;
        }

        public void Sort()
        {
            this.RaiseListChangedEvents = false;
            // List.Sort is not stable, so items that compare equal may change order.
            this.innerList.Sort(delegate(T t1, T t2) { return t1.CompareTo(t2); });
            base.Clear();
            ApplyFilter();  // Faz o input na lista exibida também (reapply do filtro) 
        }

        /// <summary>
        /// A copy of every item, hidden ones included.
        /// </summary>
        public List<T> AllItems
        {
            get { return new List<T>(this.innerList); }
        }

        public void TriggerListResetEvent()
        {
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, 0)); // Notifica eventos alterados de uma vez
        }

        public void SuspendFilter()
        {
            // If SuspendFilter is called twice before ResumeFilter, the second call stores null
            // and the original filter is lost.
            suspendedFilter = filter;
            filter = null;
            ApplyFilter();
        }


        public void ResumeFilter()
        {
            filter = suspendedFilter;
            suspendedFilter = null;
            ApplyFilter();
        }
    }
}
