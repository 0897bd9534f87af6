// Plain stand-in for the Word automation types (Word is a host program, not here): the members
// WordHelper calls, as interfaces. The Word application object itself comes from COM at run time;
// where Word is not installed, creating it fails and WordHelper reports the failure.
namespace Microsoft.Office.Interop.Word
{
    public enum WdReplace
    {
        wdReplaceNone = 0,
        wdReplaceOne = 1,
        wdReplaceAll = 2
    }

    public enum WdSaveOptions
    {
        /// <summary>
        /// Only the do-not-save value is defined here; Word's WdSaveOptions also has wdSaveChanges
        /// (-1) and wdPromptToSaveChanges (-2), which this stub lacks.
        /// </summary>
        wdDoNotSaveChanges = 0
    }

    public enum WdExportFormat
    {
        wdExportFormatPDF = 17,
        wdExportFormatXPS = 18
    }

    public interface Application
    {
        Documents Documents { get; }
        Selection Selection { get; }
        void Quit(ref object saveChanges, ref object originalFormat, ref object routeDocument);
        void Quit();
    }

    public interface Documents
    {
        Document Open(ref object fileName, ref object confirmConversions, ref object readOnly, ref object addToRecentFiles,
            ref object passwordDocument, ref object passwordTemplate, ref object revert, ref object writePasswordDocument,
            ref object writePasswordTemplate, ref object format, ref object encoding, ref object visible,
            ref object openAndRepair, ref object documentDirection, ref object noEncodingDialog, ref object xmlTransform);
    }

    public interface Document
    {
        Paragraphs Paragraphs { get; }
        void Close(ref object saveChanges, ref object originalFormat, ref object routeDocument);
        void Close();
        void ExportAsFixedFormat(string outputFileName, WdExportFormat exportFormat);
        void SaveAs2(ref object fileName, ref object fileFormat, ref object lockComments, ref object password,
            ref object addToRecentFiles, ref object writePassword, ref object readOnlyRecommended, ref object embedTrueTypeFonts,
            ref object saveNativePictureFormat, ref object saveFormsData, ref object saveAsAOCELetter, ref object encoding,
            ref object insertLineBreaks, ref object allowSubstitutions, ref object lineEnding, ref object addBiDiMarks,
            ref object compatibilityMode);
    }

    public interface Paragraphs
    {
        Paragraph this[int index] { get; }
    }

    public interface Paragraph
    {
        Range Range { get; }
    }

    public interface Range
    {
        string Text { get; set; }
    }

    public interface Selection
    {
        Find Find { get; }
    }

    public interface Find
    {
        string Text { get; set; }
        Replacement Replacement { get; }
        void ClearFormatting();
        bool Execute(ref object findText, ref object matchCase, ref object matchWholeWord, ref object matchWildcards,
            ref object matchSoundsLike, ref object matchAllWordForms, ref object forward, ref object wrap, ref object format,
            ref object replaceWith, ref object replace, ref object matchKashida, ref object matchDiacritics,
            ref object matchAlefHamza, ref object matchControl);
    }

    public interface Replacement
    {
        string Text { get; set; }
        void ClearFormatting();
    }
}
