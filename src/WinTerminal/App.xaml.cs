/*
 * Loads shared AppData settings at startup, then on each activation stores that instance in the
 * first merged resource dictionary under "AppDataSource".
 */
using System.Windows;
using System;
using System.Linq;

namespace WinTerminal
{
    public partial class App : Application
    {
        public App()
        {
            AppData.Current.InitializeSettings();
        }

    protected override void OnActivated(EventArgs e)
    {
        var dict = Application.Current.Resources.MergedDictionaries.First();
        // Activation recurs, so checking first adds the key only once.
        if (dict.Contains("AppDataSource") == false)
        {
            dict.Add("AppDataSource", AppData.Current);
        }
    }
    }
}
