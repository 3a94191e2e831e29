/*
 * Shows one notification, fetched by id, as titled sections in a table. The constructor starts the
 * load, which shows the loading screen and hands LoadComplete to NetworkCom as the callback.
 * LoadComplete hides the loading screen and builds the table from the returned data. The table is
 * filled through two helpers, which create sections and label cells.
 */
using System;
using ObteMex.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ObteMex
{
    public partial class NotificationDetailsPage : ContentPage
    {
        int _id;
        NotificationData _netData;

        TextCell customerInfoCell;

        public NotificationDetailsPage(int id)
        {
            InitializeComponent();
            Title = "Notification Details";

            _id = id;

            LoadStart(true);
        }

        void ShowLoading(bool loading)
        {
            App.SetLoadingScreen(loading);
            // The page content and the app loading screen are always in opposite states.
            MainContent.IsVisible = !loading;
        }

        #region Load

        void LoadStart(bool showLoad = true)
        {
            ShowLoading(showLoad);

            NetworkCom.GetNotification(LoadComplete, _id);
        }

        void LoadComplete(NotificationData data)
        {
            _netData = data;

            ShowLoading(false);

            var section = GetNewTableSection("Notification Info");
            section.Add(GetLabelViewCell($"Type: {data.TypeDisplay}"));
            section.Add(GetLabelViewCell($"id: {data.id}"));
            section.Add(GetLabelViewCell($"Message: {data.message}"));
            section.Add(GetLabelViewCell($"Date: {data.createdAt}"));

            var custSec = GetNewTableSection("Customer");
            custSec.Add(InfoView_Customer.GetViewCell(data.customer));

            foreach (var detail in data.details)
            {
                // This section joins the table even if every item is skipped, so it can appear
                // with only its title.
                var sec = GetNewTableSection(detail.title);

                foreach (var d in detail.items)
                {
                    // Rows whose value is null or empty are left out.
                    if (string.IsNullOrEmpty(d.value))
                        continue;

                    sec.Add(GetLabelViewCell($"{d.label} : {d.value}"));
                }
            }
            
        }

        #endregion

        #region Helper
        TableSection GetNewTableSection(string title)
        {
            var section = new TableSection();
            section.Title = title;

            // The section is added to the table first, and callers fill it afterwards.
            DataTabelView.Root.Add(section);

            return section;
        }

        ViewCell GetLabelViewCell(string message)
        {
            var cell = new ViewCell();
            var label = new Label();

            label.Text = message;
            cell.View = label;

            return cell;
        }
        #endregion
    }
}
