/*
 * Contract for a search tab's view model, which holds grouped results or one selected group. It
 * exposes commands for searching, paging and opening details or whole groups. It signals when a
 * search completes or when a network action is tried while offline.
 */
using VELDAZA.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace VELDAZA.Mobile.Core.ViewModels.Tabs
{
	public interface ISearchViewModel : ITabViewModel
	{
		string Title { get; set; }
		bool HideSearchBar { get; set; }
		ObservableCollection<SearchResultsGroup> SearchGroups { get; set; }
		SearchResultsGroup SpecificSearchGroup { get; set; }
		string SearchTerm { get; set; }

		event EventHandler AttemptedNetworkActionWhenNetworkUnavailable;
		event EventHandler<SearchCompletedEventArgs> SearchCompleted;

		ICommand ShowSpecificGroupResults { get; }
		ICommand ShowDetails { get; }
		ICommand LoadMoreResults { get; }
		ICommand ShowAllResultsForGroup { get; }
		ICommand SearchCommand { get; }

		/// <summary>
		/// Redeclares the method inherited from ITabViewModel, so a single implementation satisfies
		/// both interfaces.
		/// </summary>
		void InitializeOnTabSwitch(IDictionary<string, string> parameterValues);
		void Init(bool hideSearchBar, string searchTerm, string existingSearchResults);
	}
}
