/*
 * Internal service whose SaveValue takes a file name, value type and value.
 */
namespace VelriLio.Core.Services
{
    internal class EditFindingService
    {
        public void SaveValue(string filename, string valueType, string value)
        {
        }
    }
}
