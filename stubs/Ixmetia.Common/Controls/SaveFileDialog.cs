// Stands in for the DTM toolkit's common library (Ixmetia.Common): saving a text through a file dialog.
using System;
using System.IO;
using System.Windows.Forms;

namespace Ixmetia.Common.Controls.SaveFileDialog
{
    public class SaveDialogInfo
    {
        public string Filter { get; set; }
        public string DefaultExtension { get; set; }
        public string DefaultFileName { get; set; }
    }

    /// <summary>The chosen file is open in another program.</summary>
    public class FileInUseException : IOException
    {
        public FileInUseException(string fileName, Exception inner) : base(fileName, inner) { }
    }

    public static class SaveFileDialog
    {
        /// <summary>Asks for a file and writes the content to it; false when the user cancels.</summary>
        public static bool Save(SaveDialogInfo info, string content)
        {
            using (var dialog = new System.Windows.Forms.SaveFileDialog { Filter = info.Filter, DefaultExt = info.DefaultExtension, FileName = info.DefaultFileName })
            {
                if (dialog.ShowDialog() != DialogResult.OK) return false;
                try { File.WriteAllText(dialog.FileName, content); }
                catch (IOException ex) when (!(ex is FileNotFoundException || ex is DirectoryNotFoundException || ex is PathTooLongException))
                {
                    throw new FileInUseException(dialog.FileName, ex);
                }
                return true;
            }
        }
    }
}
