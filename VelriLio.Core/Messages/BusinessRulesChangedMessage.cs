/*
 * Change notification record that carries the name of the changed setting.
 */
namespace VelriLio.Core.Messages
{
    public record BusinessRulesChangedMessage(string SettingName);
}
