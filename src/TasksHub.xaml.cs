using System.Xml.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
namespace ObteMex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TasksHub : Xamarin.Forms.TabbedPage
    {
        
        public TasksHub()
        {
            InitializeComponent();
      
            this.Title = "Tasks";
          

            // Tabs appear in the order addPage is called, so this profile-filtered tab is always
            // first.
            addPage("To-do", "todo", "icon_tab_todo", AppDataAndSettings.myProfile.id.ToString());


            if (PermissionsController.hasPermission(PermissionsController.permission.canCreateTask))
            {
                RenmeRenNavController.PushToolbarButton(this, ToolBarButtons.NewTask, NewTaskPress);
                // No user filter is passed, so addPage supplies the empty string.
                addPage("To-do (all)", "todo", "icon_tab_todo");
            }
            

            addPage("Complete", "complete", "icon_tab_done");


            this.UnselectedTabColor = ObraToranionColors.pp_Grey;
            this.SelectedTabColor = ObraToranionColors.pp_Blue;

            On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);
        }
        private void addPage(string title, string typeFilter, string iconName, string userIdFilter = "")
        {
            
            RenmeRenTasksPage tasksPage = new RenmeRenTasksPage(title, typeFilter, iconName,  userIdFilter);
            this.Children.Add(tasksPage);
        }
        private void NewTaskPress()
        {
            App.NewTask(new RenmeRenTask());

        }
    }
}
