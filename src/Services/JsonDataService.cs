/*
 * Loads and saves the whole AppData as one indented JSON file at the path given to the
 * constructor.
 */
using System.IO;
using System.Text.Json;
using Lagerprogramm.Models;

namespace Lagerprogramm.Services;

public class JsonDataService
{
    private readonly string _filePath;
    private readonly JsonSerializerOptions _options = new() { WriteIndented = true };

    public JsonDataService(string filePath) => _filePath = filePath;

    public AppData Load()
    {
        // A missing file is created at once with empty default data, so later loads read it.
        if (!File.Exists(_filePath))
        {
            var newData = new AppData();
            Save(newData);
            return newData;
        }

        string json = File.ReadAllText(_filePath);
        // A file holding JSON null yields null, which falls back to empty data.
        return JsonSerializer.Deserialize<AppData>(json, _options) ?? new AppData();
    }

    public void Save(AppData data)
    {
        string? directory = Path.GetDirectoryName(_filePath);
        // A bare file name gives an empty directory, so nothing is created then.
        if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            Directory.CreateDirectory(directory);

        File.WriteAllText(_filePath, JsonSerializer.Serialize(data, _options));
    }
}
