/*
 * Change notification record that carries the vulnerability ID it concerns.
 */
namespace VelriLio.Core.Messages
{
    public record AnswersChangedMessage(string VulnId);
}
