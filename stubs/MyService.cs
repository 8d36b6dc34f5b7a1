// Stand-in for MyService, the client of the activation server, which can't be had here. As the
// stand-in of a licence server it always refuses: every check answers code 0.
using System.Data;

public class MyService
{
    /// <summary>The server's answer: a one-row table whose first cell is the result code.</summary>
    public DataTable CheckDevice(string serial, string phone, string uniqueIdentifier, string macAddress)
    {
        var table = new DataTable();
        table.Columns.Add("result", typeof(int));
        table.Rows.Add(0);
        return table;
    }
}
