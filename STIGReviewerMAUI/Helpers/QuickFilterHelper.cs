using Telerik.Maui.Controls;
using Telerik.Maui.Controls.Data;
using VelriLio.Core.Models;

namespace STIGreviewerMAUI.Helpers
{
    /// <summary>
    /// Applies the quick filter bar's condition to a grid as one filter descriptor, replacing the
    /// previous one; null clears it.
    /// </summary>
    public static class QuickFilterHelper
    {
        public static void Apply(RadDataGrid grid, QuickFilterArgs? args)
        {
            foreach (var old in grid.FilterDescriptors.OfType<DelegateFilterDescriptor>().Where(d => d.Filter is QuickFilter).ToList())
                grid.FilterDescriptors.Remove(old);
            if (args != null)
                grid.FilterDescriptors.Add(new DelegateFilterDescriptor { Filter = new QuickFilter(args) });
        }

        /// <summary>
        /// True when the item's <see cref="QuickFilterArgs.Field"/> property (any public property for
        /// "*" or an empty field) meets the operator, ignoring case.
        /// </summary>
        public static bool Matches(object item, QuickFilterArgs args)
        {
            var props = item.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0
                && (string.IsNullOrEmpty(args.Field) || args.Field == "*" || p.Name == args.Field));
            var values = props.Select(p => p.GetValue(item)?.ToString() ?? string.Empty);
            bool Test(string v) => args.Operator switch
            {
                QuickFilterOperator.DoesNotContain => !v.Contains(args.Value, StringComparison.OrdinalIgnoreCase),
                QuickFilterOperator.StartsWith => v.StartsWith(args.Value, StringComparison.OrdinalIgnoreCase),
                QuickFilterOperator.EndsWith => v.EndsWith(args.Value, StringComparison.OrdinalIgnoreCase),
                QuickFilterOperator.Equals => string.Equals(v, args.Value, StringComparison.OrdinalIgnoreCase),
                QuickFilterOperator.NotEquals => !string.Equals(v, args.Value, StringComparison.OrdinalIgnoreCase),
                _ => v.Contains(args.Value, StringComparison.OrdinalIgnoreCase),
            };
            // Negative operators must hold for every field searched, positive ones for any.
            return args.Operator is QuickFilterOperator.DoesNotContain or QuickFilterOperator.NotEquals ? values.All(Test) : values.Any(Test);
        }

        private sealed class QuickFilter : IFilter
        {
            private readonly QuickFilterArgs _args;
            public QuickFilter(QuickFilterArgs args) => _args = args;
            public bool PassesFilter(object item) => Matches(item, _args);
        }
    }
}
