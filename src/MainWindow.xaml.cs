/*
 * Extracts domains from source text. The text is typed or pasted from the clipboard, grep_Click
 * passes it to DomainParser either alone or with the loaded TLD list, and the result can be copied
 * back. The TLD list is a text file in the user's Personal folder, which LoadTlds creates on first
 * use and rereads after each EditTlds dialog. The results box is tinted while its output is stale.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO;

namespace DomainExtractor
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        private readonly Assembly asm = Assembly.GetExecutingAssembly();
        private readonly string exePath;
        private readonly string tldListPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), tldListName); 
        private const string tldListName = "DomainExtractorTldList.txt";
        private readonly List<string> tlds = new List<string>();

        public MainWindow()
        {
            InitializeComponent();
            exePath = asm?.Location;
            // LoadTlds needs the exe location to find the bundled list and about_Click needs it
            // for file version info, so construction stops early without it.
            if (string.IsNullOrEmpty(exePath))
            {
                throw new InvalidOperationException("Can not determine exe path");
            }
            LoadTlds();
        }

        private void LoadTlds()
        {
            tlds.Clear();
            // On first run the per-user file is seeded from a list beside the exe if one exists,
            // otherwise from three defaults; later runs read the existing file as is.
            if (!File.Exists(tldListPath))
            {
                // copy tldlist from exe dir
                var file = Path.Combine(Path.GetDirectoryName(exePath) ?? "", tldListName);
                if (File.Exists(file))
                    File.Copy(file, tldListPath);
                else
                {
                    // create default tldlist
                    using (var sw = new StreamWriter(tldListPath))
                    {
                        sw.WriteLine("com");
                        sw.WriteLine("net");
                        sw.WriteLine("org");
                    }
                }

            }
            using (var sr = new StreamReader(tldListPath))
            {
                while (!sr.EndOfStream)
                {
                    var t = sr.ReadLine();
                    if (!string.IsNullOrEmpty(t))
                    {
                        // Removes all whitespace but keeps the case, whereas the editor also
                        // lowercases its entries.
                        tlds.Add(Regex.Replace(t, @"\s+", ""));
                    }
                }
            }
            tlds.Sort();
        }

        private void text_Changed(object sender, TextChangedEventArgs e)
        {
            // Marks the current results as stale for the edited source; grep_Click restores the
            // neutral background.
            domains.Background = new SolidColorBrush(Color.FromRgb(250, 250, 200));
        }

        private void setsource_Click(object sender, RoutedEventArgs e)
        {
            if (Clipboard.ContainsText())
                text.Text = Clipboard.GetText();
        }

        private void edittlds_Click(object sender, RoutedEventArgs e)
        {
            var et = new EditTlds(tldListPath);
            et.ShowDialog();
            LoadTlds();
        }

        private void grep_Click(object sender, RoutedEventArgs e)
        {
            domains.Text = "";
            lineCount.Text = "0";
            if (string.IsNullOrEmpty(text.Text))
                return;
            var (lc, res) = useTlds.IsChecked == true ? DomainParser.ParseWithTlds(text.Text, tlds) : DomainParser.Parse(text.Text);

            domains.Background = new SolidColorBrush(Color.FromRgb(250, 250, 250));
            domains.Text = res;
            // The first value returned by the parser is subtracted from the box's own line count
            // to give the displayed count.
            lineCount.Text = (domains.LineCount - lc).ToString();
        }

        private void copy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clipboard access can throw when another process holds the clipboard, so a
                // failure shows a message instead of ending the app.
                Clipboard.SetText(domains.Text);
            }
            catch (Exception exc)
            {
                MessageBox.Show($"Copy failed: {exc.Message}");
            }
        }

        private void about_Click(object sender, RoutedEventArgs e)
        {
            var v = FileVersionInfo.GetVersionInfo(exePath);
            var assemblyVersion = asm.GetName().Version;
            // Treats Build as days and Revision as two-second units counted from year one, then
            // shifts the result by 1999 years less one day to get the displayed build date.
            var buildDateTime = new DateTime(assemblyVersion.Build * TimeSpan.TicksPerDay + assemblyVersion.Revision * 2 * TimeSpan.TicksPerSecond);
            buildDateTime = buildDateTime.AddYears(1999);
            buildDateTime = buildDateTime.AddDays(-1);
            MessageBox.Show($"{v.ProductName} {v.ProductVersion} ({assemblyVersion}) - {buildDateTime.ToShortDateString()}{Environment.NewLine}{v.LegalCopyright}");
        }
    }
}
