using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteMex
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GuestsPage : ContentPage
	{
		private static GuestsPage _Instance;

		private BookingData.BookingTypes _typeFilter;

		List<GuestDashboardData> NetData = new List<GuestDashboardData>();
		ObservableCollection<GuestDashboardData> DataList = new ObservableCollection<GuestDashboardData>();

		String FilterParam = "";

		public GuestsPage( BookingData.BookingTypes typeFilter, string NoDatastring)
		{
			InitializeComponent();

			_Instance = this;
			NoDataLabel.Text = NoDatastring;
			_typeFilter = typeFilter;

			DataDisplayList.ItemsSource = DataList;

			//refresh control
			DataDisplayList.IsPullToRefreshEnabled = true;

			DataDisplayList.ItemTapped += OnTapped;
			DataDisplayList.Refreshing += OnRefresh;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			LoadStart( true );
		}

		private void ShowLoading( bool loading )
		{
			App.SetLoadingScreen( loading );

			MainContent.IsVisible	= !loading;
		}

		private void LoadStart( bool showLoad = true )
		{
			// Clearing the search text raises OnTextChanged, so the filter is already empty when
			// LoadComplete rebuilds the list.
			ResetFilter();

			ShowLoading( showLoad );

			DashboardDataController._Instance.RequestData( _typeFilter, LoadComplete );
		}

		public void LoadComplete( List<int> idList, List<String> ghostIdList )
		{
			ShowLoading( false );

			//Convert to UI data
			NetData.Clear();

			foreach( int data in idList )
			{
				BookingData dataObj = DashboardDataController._Instance.GetBooking( data );

				if( dataObj.checkedOutTime == null )
				{
					// Only guests checked in and not yet checked out are listed; a booking with
					// neither time set, or with a checkout time, is skipped.
					if( dataObj.checkedInTime != null )
					{
						NetData.Add( new GuestDashboardData( dataObj ) );
					}
				}
			}

			// FilterList must run before RefreshDisplay, which reads DataList.Count to decide
			// whether the empty label shows.
			FilterList();

			RefreshDisplay();
		}

		private void RefreshDisplay()
		{
			//no data
			NoDataLabel.IsVisible		= DataList.Count < 1;

			// The search bar is hidden whenever the filtered list is empty; each load clears the
			// search first, so that is when there are no guests.
			FilterSearchBar.IsVisible	= !NoDataLabel.IsVisible;
		}

		public void OnTapped( object sender, ItemTappedEventArgs args )
		{
			DataDisplayList.SelectedItem	= null; //Turn off the control's highlighting

			RenmeRenNavController.PushPage( new BookingDetails( ( args.Item as GuestDashboardData ).dataObj.id ) );
		}

		public void OnRefresh( object obj, System.EventArgs args )
		{
			// Turns off the built-in spinner at once; the app loading screen stands in for it
			// until LoadComplete. The search is cleared, as for any other reload.
			DataDisplayList.IsRefreshing	= false;
			ResetFilter();

			//full reload
			DataList.Clear();
			ShowLoading( true );

			// Pull-to-refresh calls LoadData, while appearing calls RequestData.
			DashboardDataController._Instance.LoadData( _typeFilter, LoadComplete );
		}

		public void OnTextChanged( object sender, TextChangedEventArgs args )
		{
			FilterParam = args.NewTextValue;

			FilterList();
		}

		public void ResetFilter()
		{
			FilterSearchBar.Text = "";
		}

		public void FilterList()
		{
			DataList.Clear();

			for( int t = 0; t < NetData.Count; t++ )
			{
				GuestDashboardData bData = NetData[ t ];

				// An empty search shows every guest; otherwise it is a case-insensitive match on
				// customer or location text.
				if( ( String.IsNullOrEmpty( FilterParam ) )
					|| ( bData.CustomerText.ToLower().Contains( FilterParam.ToLower() ) )
					|| ( ( bData.LocationText ?? "" ).ToLower().Contains( FilterParam.ToLower() ) ) )
				{
					DataList.Add( bData );
				}
			}
		}
	}
}
