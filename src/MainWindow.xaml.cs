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
        private readonly Regex regex = new Regex(
            @"(?<![\w\.])(\w[\w\-]*)\.([a-z]{2,}\.?[a-z]{0,})(?![\w\.])",
            RegexOptions.Compiled | RegexOptions.IgnoreCase);

        public MainWindow()
        {
            InitializeComponent();
            exePath = asm?.Location;
            if (string.IsNullOrEmpty(exePath))
            {
                throw new InvalidOperationException("Can not determine exe path");
            }
            LoadTlds();
        }

        private void LoadTlds()
        {
            tlds.Clear();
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
                        tlds.Add(Regex.Replace(t, @"\s+", ""));
                    }
                }
            }
            tlds.Sort();
        }

        private void text_Changed(object sender, TextChangedEventArgs e)
        {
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
            var (lc, res) = useTlds.IsChecked == true ? ParseWithTlds(text.Text) : Parse(text.Text);

            domains.Background = new SolidColorBrush(Color.FromRgb(250, 250, 250));
            domains.Text = res;
            lineCount.Text = (domains.LineCount - lc).ToString();
        }

        private (int, string) ParseWithTlds(string txt)
        {
            var strTld = new ConcurrentDictionary<string, StringBuilder>();
            Parallel.ForEach(tlds, tld =>
            {
                var domlist = new List<string>();
                var r = new Regex(string.Format(@"(?<![\w\.])(\w[\w\-]*\.{0})(?![\w\.])", tld),
                    RegexOptions.IgnoreCase);
                for (var match = r.Match(txt); match.Success; match = match.NextMatch())
                {
                    var val = match.Groups[1].Captures[0].Value.ToLower();
                    if (!domlist.Contains(val))
                    {
                        domlist.Add(val);
                    }
                }

                if (domlist.Count > 0)
                {
                    var sbtld = new StringBuilder();
                    domlist.Sort();
                    foreach (var td in domlist)
                    {
                        sbtld.AppendLine(td);
                    }
                    strTld[tld] = sbtld;
                }
            });
            var lc = 1;
            var str = new StringBuilder();
            foreach (var tld in tlds)
            {
                if (strTld.ContainsKey(tld) && strTld[tld].Length > 0)
                {
                    str.Append(strTld[tld]);
                    str.AppendLine();
                    lc++;
                }
            }
            return (lc, str.ToString());
        }


        private (int, string) Parse(string txt)
        {
            var dict = new Dictionary<string, List<string>>();
            for (var match = regex.Match(txt); match.Success; match = match.NextMatch())
            {
                var nm = match.Groups[1].Value.ToLower();
                var tld = match.Groups[2].Value.ToLower();
                var val = $"{nm}.{tld}";
                if (!dict.ContainsKey(tld))
                {
                    dict.Add(tld, new List<string>());
                }
                if (!dict[tld].Contains(val))
                {
                    dict[tld].Add(val);
                }
            }
            var str = new StringBuilder();
            var lineCount = 1;
            foreach (var tld in dict.Keys.OrderBy(x => x))
            {
                foreach (var td in dict[tld].OrderBy(x => x))
                {
                    str.AppendLine(td);
                }
                str.AppendLine();
                lineCount++;
            }
            return (lineCount, str.ToString());
        }

        private void copy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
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
            var buildDateTime = new DateTime(assemblyVersion.Build * TimeSpan.TicksPerDay + assemblyVersion.Revision * 2 * TimeSpan.TicksPerSecond);
            buildDateTime = buildDateTime.AddYears(1999);
            buildDateTime = buildDateTime.AddDays(-1);
            MessageBox.Show($"{v.ProductName} {v.ProductVersion} ({assemblyVersion}) - {buildDateTime.ToShortDateString()}{Environment.NewLine}{v.LegalCopyright}");
        }
    }
}
