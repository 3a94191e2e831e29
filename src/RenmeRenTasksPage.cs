/*
 * Shows a paged, pull-to-refresh list of tasks fetched from the network in pages of 25, filtered
 * by type and optionally by user. Appearing or refreshing clears the list and starts again at page
 * 0. LoadComplete appends each returned page and updates the labels. When the last row appears,
 * the next page is requested unless a load is still pending. Row menu actions delete a task or
 * fetch it for editing through NetworkCom callbacks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Xamarin.Forms;

namespace ObteMex
{
	public partial class RenmeRenTasksPage : ContentPage
	{
		/// <summary>
		/// Latest page response, whose total and nextPage drive the label and further paging; null
		/// until the first load completes.
		/// </summary>
		RenmeRenTaskCollection netData;

		ObservableCollection<RenmeRenTaskInfo> DataList = new ObservableCollection<RenmeRenTaskInfo>();

		string _typeFilter = "";

		string _UserId = "";

		int pageNum;

		/// <summary>
		/// True while a request is pending, so ItemAppear does not start a second page request.
		/// </summary>
		bool loadingTasks;

		public RenmeRenTasksPage(string title, string typeFilter, string iconName, string userIdFilter = "")
		{
			InitializeComponent();

			Title = title;

			IconImageSource = iconName;

			_typeFilter = typeFilter;

			_UserId = userIdFilter;
			
			TasksList.ItemsSource = DataList;

			TasksList.IsPullToRefreshEnabled = true;

			TasksList.ItemAppearing += ItemAppear;

			TasksList.ItemTapped += OnTapped;

			TasksList.Refreshing += OnRefresh;

			pageNum = 0;
		}

		private void ResetData()
		{
			//Nullify data
			pageNum = 0;
			DataList.Clear();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			ResetData();
			LoadStart(true);
		}

		private void ShowLoading(bool loading)
		{
			App.SetLoadingScreen(loading);
			MainContent.IsVisible = !loading;
		}

		private void LoadStart(bool showLoad = true)
		{
			//Enable Loading
			ShowLoading(showLoad);
			loadingTasks = true;
			// LoadComplete receives the result and appends it to DataList.
			NetworkCom.GetRenmeRenTasks(LoadComplete, pageNum, 25, _typeFilter, _UserId);
			//Load all tasks
		}

		public void LoadComplete(RenmeRenTaskCollection data)
		{
			ShowLoading(false);
			//Turn Off LoadStart
			netData = data;
			loadingTasks = false;

			//Turn Off List Pulling
			TasksList.IsRefreshing = false;

			//Update Data
			for(int c=0;c<netData.items.Length;c++){
				DataList.Add(netData.items[c]);
			}

			RefreshDisplay();
		}

		private void RefreshDisplay()
		{
			NoTasksLabel.IsVisible = DataList.Count < 1;
			PageLabel.IsVisible = DataList.Count > 0;
			if (netData != null)
			{
				// Compares loaded rows with the server total, e.g. "Showing 25 of 60" after the
				// first page.
				PageLabel.Text = $"Showing {DataList.Count} of {netData.total}";
			}
		}

		int totalPages
		{
			get
			{
				// Integer division plus one, e.g. a total of 60 with 25 items gives 2 + 1 = 3.
				if(netData!=null) return (netData.total / netData.items.Length).Value + 1;
				return 1;
			}
		}

		public void OnTapped(object sender, ItemTappedEventArgs args)
		{
			// Clears the highlight left by the tap before opening the task.
			TasksList.SelectedItem = null;
			App.ViewTask((args.Item as RenmeRenTaskInfo).id);
		}

		public void OnRefresh(object obj, EventArgs args)
		{
			//Show refresh animation & Add new data
			DataList.Clear();
			pageNum = 0;
			LoadStart(false);
		}

		public void ItemAppear(object obj, ItemVisibilityEventArgs args)
		{
			//Load more data on scrolling down
			if ((args.Item as RenmeRenTaskInfo) == DataList[DataList.Count - 1] && netData.nextPage != null && !loadingTasks)
			{
				pageNum = (int)netData.nextPage;
				LoadStart(false);
			}
		}

		public void OnDeleteSelected()
		{
			App.DisplayErrorAlert("Delete Call", "Delete the selected task!");
		}

		public void OnDelete(object sender, EventArgs e)
		{
			//Get context item
			RenmeRenTaskInfo info = ((MenuItem)sender).CommandParameter as RenmeRenTaskInfo;

			//Call network delete
			NetworkCom.DeleteTaskData((bool completed)=>{
				//Call complete (success) - Update data, and remove from list
				if(completed) DataList.Remove(info);
				else{ //Call complete (fail) - Display an error message
					DisplayAlert("Delete Task Failed","Couldn't communicate with server. Please try again later.", "OK");
				}
				RefreshDisplay();
			},info.id);

		}

		public void OnEdit(object sender, EventArgs e)
		{
			RenmeRenTaskInfo info = ((MenuItem)sender).CommandParameter as RenmeRenTaskInfo;

			//Load task
			ShowLoading(true);
			NetworkCom.GetRenmeRenTask((RenmeRenTask data)=>{
				ShowLoading(false);
				//Create edit page with parameters
				App.EditTask(data);
			},info.id);

		}
	}
}
