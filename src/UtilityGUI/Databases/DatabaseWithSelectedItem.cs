using CALLEMEX.Utility.Databases;

namespace CALLEMEX.UtilityGUI.Databases
{
    /// <summary>
    /// A database together with the item chosen from it.
    /// </summary>
    public sealed class DatabaseWithSelectedItem
    {
        public DatabaseWithSelectedItem(Database database, LTW selectedItem)
        {
            Database = database;
            SelectedItem = selectedItem;
        }

        public Database Database { get; }

        public LTW SelectedItem { get; }
    }
}
