// Stand-in for the cloud-sheet service. There is no cloud here, so each book loads from its local
// copy, Resources/Sheets/<bookId>/<sheet>.csv: listeners get (bookId, false) for each such book.
using System;
using System.Globalization;
using System.IO;
using System.Linq;

public class LANRIDORCloud
{
    private static readonly string sheets = Path.Combine(AppContext.BaseDirectory, "Resources", "Sheets");
    private static readonly Listeners<Action<string, bool>> listeners = new Listeners<Action<string, bool>>(Report);

    private static void Report(Action<string, bool> callback)
    {
        if (!Directory.Exists(sheets)) return;
        foreach (var book in Directory.GetDirectories(sheets).OrderBy(d => d)) callback(Path.GetFileName(book), false);
    }

    public static void AddOnLoadListener(Action<string, bool> callback)
    {
        listeners.Add(callback);
    }

    public static void RemoveOnLoadListener(Action<string, bool> callback)
    {
        listeners.Remove(callback);
    }

    /// <summary>Reads a sheet into T[] by public field name, or null when there is no such file.</summary>
    public static T[] ReadSheet<T>(string bookId, string sheetName)
    {
        string file = Path.Combine(sheets, bookId, sheetName + ".csv");
        if (!File.Exists(file)) return null;
        var lines = File.ReadAllLines(file).Where(l => l.Trim().Length > 0).ToArray();
        var fields = lines[0].Split(',').Select(h => typeof(T).GetField(h.Trim())).ToArray();
        return lines.Skip(1).Select(line =>
        {
            var row = Activator.CreateInstance<T>();
            var cells = line.Split(',');
            for (int i = 0; i < fields.Length && i < cells.Length; i++)
            {
                if (fields[i] != null) fields[i].SetValue(row, Convert.ChangeType(cells[i].Trim(), fields[i].FieldType, CultureInfo.InvariantCulture));
            }
            return row;
        }).ToArray();
    }
}
