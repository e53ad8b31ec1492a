// Stand-in for the TableView plug-in (Tacticsoft): what a table asks of the object that fills it.
namespace Tacticsoft
{
    public interface ITableViewDataSource
    {
        int GetNumberOfCellsForTableView(TableView tableView);

        float GetSizeForIndexInTableView(TableView tableView, int row);

        TableViewCell GetCellForIndexInTableView(TableView tableView, int row);
    }
}
