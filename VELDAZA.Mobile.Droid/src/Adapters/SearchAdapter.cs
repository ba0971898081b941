/*
 * Flattens the view model's result groups into one row list for a list view, and turns row taps
 * into view model commands. Setting ItemsSource rebuilds the row list, and Count, GetRawItem,
 * GetItemViewType and GetView all index that list. A listener on SpecificSearchGroup re-assigns
 * SearchGroups, so the rows follow either the one-group view or the all-groups view.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.ViewModels.Tabs;

namespace VELDAZA.Mobile.Droid
{
    /// <summary>
    /// Shows the search's result groups as one list: a header row per group, then its results
    /// (AndroidSearchResult rows), or only the group the view model shows on its own. Tapping a
    /// result opens its page through the search view model's ShowDetails; tapping a header shows
    /// all of that group's results, or every group again.
    /// </summary>
    public class SearchAdapter : MvxAdapter, AdapterView.IOnItemClickListener
    {
        private const int HeaderViewType = 0;
        private const int ResultViewType = 1;
        private List<AndroidSearchResult> _rows = new List<AndroidSearchResult>();
        private readonly SearchViewModel _viewModel;

        public SearchAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
        {
            // Null when the data context is not a SearchViewModel; then nothing is listened to and
            // taps do nothing.
            _viewModel = bindingContext?.DataContext as SearchViewModel;
            if (_viewModel != null)
                _viewModel.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(SearchViewModel.SpecificSearchGroup))
                        ItemsSource = _viewModel.SearchGroups;
                };
        }

        private IEnumerable<SearchResultsGroup> Groups
        {
            get
            {
                // A chosen group replaces whatever ItemsSource holds; otherwise non-group items
                // are skipped and a null source gives no groups.
                if (_viewModel?.SpecificSearchGroup != null)
                    return new[] { _viewModel.SpecificSearchGroup };
                return (base.ItemsSource ?? new object[0]).OfType<SearchResultsGroup>();
            }
        }

        /// <summary>
        /// Takes the view model's SearchResultsGroup list and lays it out as rows.
        /// </summary>
        public override IEnumerable ItemsSource
        {
            get { return base.ItemsSource; }
            set
            {
                // Stored first because Groups reads base.ItemsSource.
                base.ItemsSource = value;
                // Groups with no results are dropped; each other group gives a header row, then
                // one row per result. Groups A with 2 results and B with none give header A, A1,
                // A2, so Count is 3.
                _rows = Groups.Where(g => g.Results.Count > 0).SelectMany(g =>
                    new[] { new AndroidSearchResult(g.Title, g.GroupType) }.Concat(g.Results.Select(r =>
                        new AndroidSearchResult(r.Id.ToString(), r.Name, r.Image, r.Location, r.Description, r.PageLinkName, g.GroupType)))).ToList();
                NotifyDataSetChanged();
            }
        }

        public override int Count
        {
            get { return _rows.Count; }
        }

        public override object GetRawItem(int position)
        {
            return _rows[position];
        }

        public override int ViewTypeCount
        {
            get { return 2; }
        }

        public override int GetItemViewType(int position)
        {
            return _rows[position].IsSectionHeader ? HeaderViewType : ResultViewType;
        }

        protected override View GetView(int position, View convertView, ViewGroup parent, int templateId)
        {
            // Chosen by row kind rather than templateId, in step with GetItemViewType, so a
            // recycled view has the layout of its own kind.
            var layout = _rows[position].IsSectionHeader ? Resource.Layout.search_cell_header : Resource.Layout.search_cell_result;
            return base.GetView(position, convertView, parent, layout);
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            var row = _rows[position];
            var viewModel = _viewModel;
            if (viewModel == null)
                return;
            if (row.IsSectionHeader)
            {
                // With one group shown, a header tap runs ShowSpecificGroupResults; otherwise the
                // first group with the header's GroupType goes to ShowAllResultsForGroup.
                if (viewModel.SpecificSearchGroup != null)
                    viewModel.ShowSpecificGroupResults.Execute(null);
                else
                    viewModel.ShowAllResultsForGroup.Execute(Groups.First(g => g.GroupType == row.SearchGroupType));
                return;
            }
            // Each result row carries its group's type, so the request says what kind of item the
            // id and link name belong to.
            viewModel.ShowDetails.Execute(new ShowSearchItemDetails
            {
                Id = row.Id,
                Link = row.PageLinkName,
                ItemType = row.SearchGroupType,
                ImageUrl = row.ImageUrl
            });
        }
    }
}
