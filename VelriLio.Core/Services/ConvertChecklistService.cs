/*
 * Reads an XML checklist file as text, converts it with ConvertCKLtoCKLB, and writes the result to
 * another path as indented JSON.
 */
using System.IO;
using System.Text.Json;
using VelriLio.Core.Helpers;

namespace VelriLio.Core.Services
{
    public class   ConvertChecklistService : IConvertChecklistService
    {
        private readonly ConvertCKLtoCKLB _converter;

        public ConvertChecklistService()
        {
            // One converter instance serves every call made on this service.
            _converter = new ConvertCKLtoCKLB();
        }

        public void ConvertXmlFileToJsonFile(string xmlFilePath, string jsonFilePath)
        {
            var xml = File.ReadAllText(xmlFilePath);
            var jsonObj = _converter.ConvertXmlToJson(xml);
            var json = JsonSerializer.Serialize(jsonObj, new JsonSerializerOptions { WriteIndented = true });
            File.WriteAllText(jsonFilePath, json);
        }
    }
}
