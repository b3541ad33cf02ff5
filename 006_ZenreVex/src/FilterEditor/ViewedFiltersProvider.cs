/*
 * Keeps a static, process-wide list of filter view models in the order they were picked in the
 * items pool, with the latest pick at the end.
 */
using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Common;

namespace ZenreVex.FilterEditor
{
    public class ViewedFiltersProvider
    {
        public static List<FilterViewModel> ViewedFilters;

        static ViewedFiltersProvider()
        {
            ViewedFilters = new List<FilterViewModel>();
            // Subscribed in the static constructor, so tracking starts only once the type is first
            // used.
            Workflow.EventAggregator.GetEvent<SelectedItemChangedInItemsPool<FilterViewModel>>().Subscribe(AddFilter);
        }

        private static void AddFilter(FilterViewModel filter)
        {
            ViewedFilters.RemoveIfExists(filter);
            ViewedFilters.Add(filter);
        }
    }
}
