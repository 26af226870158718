using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using Microsoft.Win32;

namespace QuasaNor
{
    /// <summary>
    /// The main window: it opens the script named on the command line, or a new one, and carries
    /// the file commands.
    /// </summary>
    public partial class Window1 : Window
    {
        public Window1()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            FileManager fm = new FileManager();
            if (App.mArg.Length > 0)
            {
                fm.Load(App.mArg);
            }
            else
            {
                fm.New();
            }

            userSettings settings = App.globalUserSettings;
            if (settings.firstUse)
            {
                balloon b = new balloon();
                b.flash(btnSample);
                settings.firstUse = false;
                settings.Save();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // loadScript scrolls back to this place when a script is next opened
            userSettings settings = App.globalUserSettings;
            settings.LastLocation = lbScroller.VerticalOffset;
            settings.Save();
        }

        private void New_Click(object sender, RoutedEventArgs e)
        {
            FileManager fm = new FileManager();
            fm.New();
        }

        private void Open_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "FSC files (*.fsc)|*.fsc";
            if (dlg.ShowDialog() == true)
            {
                FileManager fm = new FileManager();
                fm.Load(dlg.FileName);
            }
        }

        private void Sample_Click(object sender, RoutedEventArgs e)
        {
            FileManager fm = new FileManager();
            fm.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.fsc"));
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            FileManager fm = new FileManager();
            fm.Save("");
        }

        private void Backup_Click(object sender, RoutedEventArgs e)
        {
            FileManager fm = new FileManager();
            String backupName = fm.backup();
            if (backupName != "cancelled")
            {
                messageFlasher mf = new messageFlasher();
                mf.Flash(backupName, btnBackup, 0, 30, "backup");
            }
        }
    }
}
