/*
 * Parses small CSV texts with CSVFile and fills lists or dictionaries of Row, matching header
 * names to the fields of the same name. The tests cover culture-independent numbers, quoting,
 * skipped and short rows, stopping at the first bad row, and keying by key.
 */
using System.Collections.Generic;
using System.Globalization;
using DataSheet;
using Xunit;

public class CSVFileTests
{
    public class Row
    {
        public int ID;
        public float Speed;
        public string Name;
        /// <summary>
        /// The dictionary overload keys rows by this property, which returns ID, so a repeated ID
        /// replaces the earlier row.
        /// </summary>
        public int key { get { return ID; } }
    }

    /// <summary>
    /// ParseHeader must succeed before Serialize is called, so every test goes through this helper.
    /// </summary>
    static CSVFile Load(string text)
    {
        CSVFile f = new CSVFile();
        f.LoadFromBuffer(text);
        Assert.True(f.ParseHeader());
        return f;
    }

    [Fact]
    public void HeaderNamesMapCellsOntoFieldsOfEachType()
    {
        List<Row> rows = new List<Row>();
        CultureInfo culture = CultureInfo.CurrentCulture;
        // Switches to German culture, whose decimal separator is a comma, so reading "2.5" as 2.5
        // shows the parser does not follow the current culture; the finally block restores the
        // culture even when an assertion fails.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // The text holds an unknown column, a quoted cell with a comma and doubled quotes, a blank
        // line, and a short last row with a bare \n ending; the short row leaves Name null.
        try { Assert.True(Load("ID,Speed,Name,Unknown\r\n1,2.5,\"a, \"\"b\"\"\",x\r\n\r\n2,3\n").Serialize(rows)); }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal(2, rows.Count);
        Assert.Equal(1, rows[0].ID);
        Assert.Equal(2.5f, rows[0].Speed);
        Assert.Equal("a, \"b\"", rows[0].Name);
        Assert.Equal(3f, rows[1].Speed);
        Assert.Null(rows[1].Name);
    }

    [Fact]
    public void BadNumberStopsTheTableAndKeepsEarlierRows()
    {
        List<Row> rows = new List<Row>();
        Assert.False(Load("ID,Name\n1,a\nx,b\n3,c\n").Serialize(rows));
        Assert.Single(rows);
        Assert.Equal("a", rows[0].Name);

        rows.Clear();
        // A row with one cell more than the header ("2,b,") also fails the table, and only the row
        // before it is kept.
        Assert.False(Load("ID,Name\n1,a\n2,b,\n3,c\n").Serialize(rows));
        Assert.Single(rows);
    }

    [Fact]
    public void DictionaryIsKeyedByKeyAndLaterRowsWin()
    {
        Dictionary<int, Row> rows = new Dictionary<int, Row>();
        Assert.True(Load("ID,Name\n5,a\n7,b\n5,c\n").Serialize(rows));
        Assert.Equal(2, rows.Count);
        Assert.Equal("c", rows[5].Name);
    }
}
