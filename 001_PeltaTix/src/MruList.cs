/*
 * Keeps a most-recently-used file list in a menu, backed by the shared
 * Form1.UserSettings.MruFilenameList. The constructor adds hidden placeholder items, ShowFiles
 * copies the list into them, and AddFile updates, redraws and saves the list. Clicking an item
 * raises FileSelected with its full path.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Forms;

namespace PeltaTix
{
    internal class MruList
    {
        private readonly int numFiles;
        private readonly ToolStripSeparator separator;
        private readonly ToolStripMenuItem[] menuItems;

        public delegate void FileSelectedEventHandler(string fileName);

        public event FileSelectedEventHandler? FileSelected;



        /// <summary>
        /// Inserts numFiles hidden items in order directly below the separator, and all of them
        /// stay hidden until ShowFiles runs.
        /// </summary>
        public MruList(ToolStripMenuItem menu, ToolStripSeparator toolStripSeparator, int numFiles)
        {
            this.numFiles = numFiles;
            this.separator = toolStripSeparator;
            this.menuItems = new ToolStripMenuItem[numFiles + 1];

            this.separator.Visible = false;

            int insertLoc = menu.DropDownItems.IndexOf(this.separator);

            for (int i = 0; i < this.numFiles; i++)
            {
                this.menuItems[i] = new ToolStripMenuItem();
                this.menuItems[i].Visible = false;
                menu.DropDownItems.Insert(insertLoc + i + 1, this.menuItems[i]);
            }
        }

        public void ShowFiles()
        {
            this.separator.Visible = Form1.UserSettings.MruFilenameList.Count > 0;

            for (int i = 0; i < Form1.UserSettings.MruFilenameList.Count; i++)
            {
                // The ampersand makes the number an access key, so "&2 notes.txt" shows "2
                // notes.txt" with the 2 underlined.
                this.menuItems[i].Text = $"&{i + 1} {Path.GetFileName(Form1.UserSettings.MruFilenameList[i])}";
                this.menuItems[i].Visible = true;
                this.menuItems[i].Tag = Form1.UserSettings.MruFilenameList[i];
                this.menuItems[i].ToolTipText = Form1.UserSettings.MruFilenameList[i];
                // Removing the handler before adding it keeps one handler per item however often
                // ShowFiles runs.
                this.menuItems[i].Click -= File_Click;
                this.menuItems[i].Click += File_Click;
            }
            for (int i = Form1.UserSettings.MruFilenameList.Count; i < this.numFiles; i++)
            {
                this.menuItems[i].Visible = false;
                this.menuItems[i].Click -= File_Click;
            }

        }

        public void AddFile(string fileName)
        {

            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            // Removes any existing entry first, so the file moves to the front rather than
            // appearing twice. With numFiles 3, adding b to [d,b,a] gives [b,d,a], and adding e
            // gives [e,b,d,a], trimmed to [e,b,d].
            RemoveFileInfo(fileName);

            Form1.UserSettings.MruFilenameList.Insert(0, fileName);

            if (Form1.UserSettings.MruFilenameList.Count > this.numFiles)
            {
                Form1.UserSettings.MruFilenameList.RemoveAt(this.numFiles);
            }
            ShowFiles();
            Form1.UserSettings.Save();
        }


        private  void RemoveFileInfo(string fileName)
        {
            // Walks backwards so RemoveAt does not shift entries not yet checked, and every exact
            // case-sensitive match is removed.
            for (int i = Form1.UserSettings.MruFilenameList.Count - 1; i >= 0; i--)
            {
                if (Form1.UserSettings.MruFilenameList[i] == fileName)
                {
                    Form1.UserSettings.MruFilenameList.RemoveAt(i);
                }
            }
        }

        private void File_Click(object? sender, EventArgs e)
        {
            // With no subscriber the click does nothing, and a non-string Tag throws.
            if (this.FileSelected != null)
            {
                ToolStripMenuItem? menu = sender as ToolStripMenuItem;
                if(menu != null)
                {
                    string fileName = menu.Tag as string ?? throw new InvalidOperationException();
                    this.FileSelected(fileName);
                }
               
            }
        }
    }
}
