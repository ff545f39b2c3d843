// Stand-in for Telerik UI for MAUI (not served here): the icon-font glyph names the project uses.
// The glyphs are code points of the private use area; the font file is the app's (MauiProgram registers it).
[assembly: Microsoft.Maui.Controls.XmlnsDefinition("http://schemas.telerik.com/2022/xaml/maui", "Telerik.Maui")]

namespace Telerik.Maui;

public static class TelerikFont
{
    public const string Name = "TelerikFont";
    public const string IconCancel = "\ue800";
    public const string IconCancel2 = "\ue801";
    public const string IconCross = "\ue802";
    public const string IconDownArrow = "\ue803";
    public const string IconDownDir = "\ue804";
    public const string IconEllipsis = "\ue805";
    public const string IconEmpty = "\ue806";
    public const string IconError = "\ue807";
    public const string IconFile = "\ue808";
    public const string IconFileImage = "\ue809";
    public const string IconFilePdf = "\ue80a";
    public const string IconFileWord = "\ue80b";
    public const string IconGoToFirstPage = "\ue80c";
    public const string IconGoToLastPage = "\ue80d";
    public const string IconGoToNextPage = "\ue80e";
    public const string IconGoToPreviousPage = "\ue80f";
    public const string IconLeftArrow = "\ue810";
    public const string IconLeftDir = "\ue811";
    public const string IconMenu = "\ue812";
    public const string IconRightArrow = "\ue813";
    public const string IconRightDir = "\ue814";
    public const string IconSendMessage = "\ue815";
    public const string IconSparkle = "\ue816";
    public const string IconStopRecording = "\ue817";
    public const string IconThumbsDown = "\ue818";
    public const string IconThumbsUp = "\ue819";
    public const string IconTick = "\ue81a";
    public const string IconUpArrow = "\ue81b";
    public const string IconUpDir = "\ue81c";
}
