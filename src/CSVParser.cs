/*
 * Reads a CSV text asset from Resources at PathToFile and writes its numbers into the
 * PredefinedIlls arrays, which GetData then returns. ParseData must run before GetData gives
 * parsed values, and the arrays must already be sized in the asset, since parsing only assigns
 * into existing elements.
 */
using System.IO;
using UnityEngine;

[CreateAssetMenu(menuName = "Inspector/CSVParser")]
public class CSVParser : ScriptableObject
{
	
    public PredefinedData[] PredefinedIlls = default;
    public string PathToFile = default;
    
    private TextAsset _file;
    private char _fieldSeparator = ',';

    public void ParseData()
    {
        _file = Resources.Load(PathToFile, typeof(TextAsset)) as TextAsset;
        TextReader reader = new StringReader(_file.text);

        var csvReader = new CsvHelper.CsvReader(reader);
        csvReader.Read(); csvReader.ReadHeader(); // row 1 is the header
        while (csvReader.Read())
        {
            // Columns 2 to 4 fill Steps 0 to 2; each cell is a comma list, so "3,1" sets ills[0] =
            // 3 and ills[1] = 1.
            for (int i = 2; i < 5; i++)
            {
                var cell = csvReader.GetField<string>(i);
                var items = cell.Split(_fieldSeparator);
                for (int j = 0; j < items.Length; j++)
                {
                    // With the header as row 1, data row 2 fills PredefinedIlls[0].
                    PredefinedIlls[csvReader.Context.Row - 2].Steps[i - 2].ills[j] = int.Parse(items[j]);
                }
            }
        }
    }

    public PredefinedData[] GetData()
    {
        return PredefinedIlls;
    }

    [System.Serializable]
    public class PredefinedData
    {
        public Step[] Steps = default;

        [System.Serializable]
        public class Step
        {
            public int[] ills = default;
        }
    }
}
