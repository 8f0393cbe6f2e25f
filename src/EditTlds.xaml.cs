/*
 * A dialog for editing the TLD list file whose path it receives. The constructor loads the file
 * into the tlds box, dropping empty lines, removing spaces and lowercasing each entry. Save writes
 * back a cleaned, deduplicated, sorted list and closes. Cancel closes without writing, and Revert
 * deletes the file so the caller rebuilds it the next time it loads the list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.IO;

namespace DomainExtractor
{
    /// <summary>
    /// Interaction logic for EditTlds.xaml
    /// </summary>
    public partial class EditTlds : Window
    {
        private readonly string file;
        public string TldList => tlds.Text;
        /// <summary>
        /// Set only while the constructor fills the box, so Tlds_OnTextChanged cannot overwrite the
        /// count taken from the file.
        /// </summary>
        private readonly bool startup;

        public EditTlds(string f)
        {
            startup = true;
            InitializeComponent();
            var lc = 0;
            var list = new StringBuilder();
            file = f;

            if (File.Exists(file))
            {
                using (var sr = new StreamReader(file))
                {
                    while (!sr.EndOfStream)
                    {
                        var l = sr.ReadLine();
                        if (!string.IsNullOrEmpty(l))
                        {
                            list.AppendLine(l.Replace(" ", "").ToLowerInvariant());
                            lc++;
                        }
                    }
                }
            }
            // remove last \n
            if (lc > 0)
                list.Remove(list.Length - Environment.NewLine.Length, Environment.NewLine.Length);
            // With the final line break trimmed, the box's LineCount matches lc instead of showing
            // one extra empty line.
            tlds.Text = list.ToString();
            lineCount.Text = lc.ToString();
            startup = false;
        }

        private void save_Click(object sender, RoutedEventArgs e)
        {
            var lines = new List<string>();
            // Each line is trimmed, stripped of spaces and lowercased before the duplicate check,
            // so "Com" and " com" become one entry, and empty lines are dropped.
            for (var i = 0; i < tlds.LineCount; i++)
            {
                var l = tlds.GetLineText(i).Trim().Replace(" ", "");
                if (!string.IsNullOrEmpty(l))
                {
                    l = l.ToLowerInvariant();
                    if (!lines.Contains(l))
                    {
                        lines.Add(l);
                    }
                }
            }
            lines.Sort();
            // Overwrites the whole file with one sorted entry per line, which MainWindow rereads
            // once the dialog closes.
            using (var sw = new StreamWriter(file))
            {
                foreach (var l in lines)
                {
                    sw.WriteLine(l);
                }
            }
            Close();
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void revert_Click(object sender, RoutedEventArgs e)
        {
            // With the file gone, MainWindow.LoadTlds recreates it from the copy beside the exe or
            // from its three defaults.
            if (File.Exists(file))
                File.Delete(file);
            Close();
        }

        private void Tlds_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (startup)
                return;
            lineCount.Text = tlds.LineCount.ToString();
        }
    }
}
