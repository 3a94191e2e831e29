/*
 * Keeps static registries that map each toolbar button type to one shared ToolbarItem wrapper and
 * to the callback currently registered for that type, and pushes and pops pages on the app's
 * MainPage navigation. Init must run before PushPage or PushToolbarButton, since both index
 * toolBarButtons and a missing key throws. A press goes from RenmeRenToolBarItem.ItemPressed to
 * ToolBarButtonTrigger, which sends Home to ReturnHome, asks for confirmation before Delete, and
 * runs the registered callback for other types.
 */
using System;
using System.Collections.Generic;
using static ObteMex.App;

namespace ObteMex
{
    public class RenmeRenNavController
    {
        private static Dictionary<ToolBarButtons, RenmeRenToolBarItem> toolBarButtons = new Dictionary<ToolBarButtons, RenmeRenToolBarItem>();
        private static Dictionary<ToolBarButtons, ToolBarButtonDelegate> toolBarCallbacks = new Dictionary<ToolBarButtons, ToolBarButtonDelegate>();
        private static Xamarin.Forms.Page _mainPage {
            get { return _instance.MainPage; }
        }

        public static void Init()
        {
            // Replacing both dictionaries means a second Init call drops every registered callback
            // and creates new ToolbarItem objects, so items already on pages are no longer the
            // ones this class adds or removes.
            toolBarButtons = new Dictionary<ToolBarButtons, RenmeRenToolBarItem>();
            toolBarCallbacks = new Dictionary<ToolBarButtons, ToolBarButtonDelegate>();

            //Navigation
            toolBarButtons.Add(ToolBarButtons.Home, new RenmeRenToolBarItem("Home", "icon_home.png", ToolBarButtons.Home, 2));

            //UI Toolbar
            toolBarButtons.Add(ToolBarButtons.Send, new RenmeRenToolBarItem("Send", "icon_send.png", ToolBarButtons.Send, 0));
            toolBarButtons.Add(ToolBarButtons.Save, new RenmeRenToolBarItem("Save", "icon_save.png", ToolBarButtons.Save, 0));
            toolBarButtons.Add(ToolBarButtons.Edit, new RenmeRenToolBarItem("Edit", "icon_edit.png", ToolBarButtons.Edit, 0));
            toolBarButtons.Add(ToolBarButtons.Delete, new RenmeRenToolBarItem("Delete", "icon_delete.png", ToolBarButtons.Delete, 0));
            toolBarButtons.Add(ToolBarButtons.Reply, new RenmeRenToolBarItem("Reply", "icon_reply.png", ToolBarButtons.Reply, 0));
            toolBarButtons.Add(ToolBarButtons.NewMessage, new RenmeRenToolBarItem("New Message", "icon_newMessage.png", ToolBarButtons.NewMessage, 0));
            toolBarButtons.Add(ToolBarButtons.NewTask, new RenmeRenToolBarItem("New Task", "icon_newTask.png", ToolBarButtons.NewTask, 0));
            // These two use priority 1, between Home's 2 and the 0 of the other items; the value
            // is passed as the ToolbarItem priority.
            toolBarButtons.Add(ToolBarButtons.CompleteTask, new RenmeRenToolBarItem("Complete Task", "icon_done.png", ToolBarButtons.CompleteTask, 1));
            toolBarButtons.Add(ToolBarButtons.InCompleteTask, new RenmeRenToolBarItem("Mark Task Incomplete", "icon_undone.png", ToolBarButtons.InCompleteTask, 1));
            toolBarButtons.Add(ToolBarButtons.CheckIn, new RenmeRenToolBarItem("Check In", "icon_checkin.png", ToolBarButtons.CheckIn, 0));
            toolBarButtons.Add(ToolBarButtons.CheckOut, new RenmeRenToolBarItem("Check Out", "icon_checkout.png", ToolBarButtons.CheckOut, 0));
            toolBarButtons.Add(ToolBarButtons.NewNote, new RenmeRenToolBarItem("New Note", "icon_newNote.png", ToolBarButtons.NewNote, 0));
            toolBarButtons.Add(ToolBarButtons.ImportPhoto, new RenmeRenToolBarItem("Import Photo", "icon_importPicture.png", ToolBarButtons.ImportPhoto, 0));
            toolBarButtons.Add(ToolBarButtons.NewAlbum, new RenmeRenToolBarItem("New Gallery", "icon_newAlbum.png", ToolBarButtons.NewAlbum, 0));
        }

        public static void PushPage(Xamarin.Forms.Page page)
        {
            // The push is started without awaiting it, then the page's title is cleared and the
            // shared Home item is added to its toolbar.
            _mainPage.Navigation.PushAsync(page, true);
            page.Title = null;
            page.ToolbarItems.Add(toolBarButtons[ToolBarButtons.Home].toolBarItem);
        }

        public static void PopPage()
        {
            _mainPage.Navigation.PopAsync();
        }

        public static void PopAndPush(Xamarin.Forms.Page page)
        {
            // Pops first, so the new page replaces the current top page rather than stacking on
            // it.
            PopPage();
            PushPage(page);
        }

        /// <summary>
        /// Each button type holds only one callback, so registering on a new page replaces the
        /// callback of any earlier page for that type, and the page takes its callback back each
        /// time it appears again. The ToolbarItem instance is shared, so the same object can be in
        /// several pages' toolbars.
        /// </summary>
        public static void PushToolbarButton(Xamarin.Forms.Page page, ToolBarButtons type, ToolBarButtonDelegate callback)
        {
            if (toolBarCallbacks.ContainsKey(type))
            {
                toolBarCallbacks[type] = callback;
            }
            else
            {
                toolBarCallbacks.Add(type, callback);
            }
            // Each call adds another Appearing handler, so registering on one page several times
            // leaves several handlers attached to it.
            page.Appearing += (sender, e) => toolBarCallbacks[type] = callback;

            page.ToolbarItems.Add(toolBarButtons[type].toolBarItem);
        }

        public static void RemoveToolbarButton(Xamarin.Forms.Page page, ToolBarButtons type)
        {
            // Only this page's toolbar loses the item; the callback stays registered and can still
            // run from other pages showing the same item.
            page.ToolbarItems.Remove(toolBarButtons[type].toolBarItem);
        }

        public static void ToolBarButtonTrigger(ToolBarButtons type)
        {
            // Home never reaches TriggerCallBack, so a callback registered for Home is not run
            // from here.
            if (type == ToolBarButtons.Home)
            {
                ReturnHome();
            }
            else if (type == ToolBarButtons.Delete)
            {
                DeletePress();
            }
            else
            {
                TriggerCallBack(type);
            }
        }

        private static async void DeletePress()
        {
            // Runs the Delete callback only when the user picks Yes; No does nothing.
            var answer = await _mainPage.DisplayAlert("Confirm Delete", "Are you sure you want to delete this?", "Yes", "No");
            if (answer) TriggerCallBack(ToolBarButtons.Delete);
        }

        private static void TriggerCallBack(ToolBarButtons type)
        {
            // A type with no registered callback is ignored.
            if (toolBarCallbacks.ContainsKey(type))
            {
                toolBarCallbacks[type]();
            }
        }
    }

    /// <summary>
    /// Wraps one ToolbarItem and its button type; the item's press handler passes that type to
    /// ToolBarButtonTrigger, so the item acts the same on every page that shows it.
    /// </summary>
    public class RenmeRenToolBarItem
    {
        public Xamarin.Forms.ToolbarItem toolBarItem;
        private ToolBarButtons _type;

        public RenmeRenToolBarItem(string name, string icon, ToolBarButtons type, int priority = 0)
        {
            _type = type;
            toolBarItem = new Xamarin.Forms.ToolbarItem(name, icon, ItemPressed, Xamarin.Forms.ToolbarItemOrder.Default, priority);
        }

        private void ItemPressed()
        {
            RenmeRenNavController.ToolBarButtonTrigger(_type);
        }
    }
}
