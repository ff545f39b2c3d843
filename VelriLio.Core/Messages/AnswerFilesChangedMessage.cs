/*
 * Empty record used as a change notification; it carries no data.
 */
namespace VelriLio.Core.Messages
{
    public record AnswerFilesChangedMessage;
}
