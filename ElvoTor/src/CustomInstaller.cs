using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace ElvoTor
{
    [RunInstaller(true)]
    public class CustomInstaller : Installer
    {
        #region Constructors

        public CustomInstaller()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        public override void Install(System.Collections.IDictionary stateSaver)
        {
            base.Install(stateSaver);
        }

        public override void Commit(System.Collections.IDictionary savedState)
        {
            base.Commit(savedState);
        }

        public override void Rollback(System.Collections.IDictionary savedState)
        {
            base.Rollback(savedState);
        }

        public override void Uninstall(System.Collections.IDictionary savedState)
        {
            base.Uninstall(savedState);
        }

        #endregion Public Methods

        #region Overrides

        protected override void OnBeforeUninstall(System.Collections.IDictionary savedState)
        {
            // Process names are matched without the ".exe" extension, so this looks for instances
            // of the tool's executable. Any running instance skips the whole start-and-confirm
            // sequence.
            Process[] runningInstances = Process.GetProcessesByName("CLIQ Local Manager");

            // Only when no instance is running is the tool started from the common application
            // data folder and the installer's dialog confirmed.
            if(runningInstances.Length == 0)
            {
                //Start executable
                bool startResult = new Process()
                {
                        StartInfo = { FileName = Path.Combine(ValidatePathWithDirectorySymbol(GetAppdataserverFolder()), "CLIQ Local Manager.exe")}
                }.Start();

                IntPtr main_handle = IntPtr.Zero;
                bool showResult = ShowWindow(main_handle, ShowWindowEnum.SW_SHOW);

                //Try to obtain handle of the installer windows
                main_handle = FindWindow("MsiDialogCloseClass", InstallTitle);
                // This looks up the "OK" child of the installer window found by class
                // "MsiDialogCloseClass" and the title in InstallTitle. If that window is not
                // found, the parent handle is zero, so the search is not confined to the installer
                // window.
                IntPtr child_handle = FindWindowEx(main_handle, IntPtr.Zero, "Button", "OK");
                // The installer window is activated before the OK button is sent message 0xF5,
                // BM_CLICK, which presses it. The return values of these calls are not checked.
                IntPtr activeResult = SetActiveWindow(main_handle);

                //Send click message to the OK button of the installer windows
                int closeResult = SendMessage(child_handle, 0xF5, IntPtr.Zero, IntPtr.Zero);
            }

            // The base handler runs last, whether or not the tool was started here.
            base.OnBeforeUninstall(savedState);
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the application's folder in the common application data folder
        /// </summary>
        private string GetAppdataserverFolder()
        {
            // The result always ends in a separator, for example "C:\ProgramData\CLIQ Local
            // Manager\". The caller wraps it again, which adds nothing because the separator is
            // already there.
            return ValidatePathWithDirectorySymbol(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "CLIQ Local Manager"));
        }

        /// <summary>
        /// Validates whether the passed string has a Path Separator at the end of it and appends it if it doesn't exist.
        /// </summary>
        /// <param name="directoryToCheck">Directory to validate.</param>
        /// <returns>The new directory with valid path symbol.</returns>
        private string ValidatePathWithDirectorySymbol(string directoryToCheck)
        {
            // Only a backslash counts as a separator. A path ending in "/" gets "\" appended after
            // it. A null argument throws.
            if(!directoryToCheck.EndsWith(@"\"))
            {
                directoryToCheck = directoryToCheck + @"\";
            }

            return directoryToCheck;
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion

        #region DLL Imports

        /// <summary>
        /// Sets window show state.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, ShowWindowEnum swState);

        /// <summary>
        /// Retrieves the handle of the Windows form
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr FindWindow(string windowClass, string windowTitle);

        /// <summary>
        /// Activates a window.
        /// </summary>
        /// <param name="hWnd">Windows form pointer handle</param>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetActiveWindow(IntPtr hWnd);

        /// <summary>
        /// Retrieves existing windows child handle
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        /// <summary>
        /// Sends Windows Message
        /// </summary>
        [DllImport("User32.dll")]
        public static extern Int32 SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        #endregion

        #region Enums

        private enum ShowWindowEnum
        {
            SW_HIDE = 0,
            SW_SHOW_NORMAL = 1,
            SW_SHOW_MINIMIZED = 2,
            SW_SHOW_MAXIMIZED = 3,
            SW_MAXIMIZE = 3,
            SW_SHOW_NORMAL_NO_ACTIVATE = 4,
            SW_SHOW = 5,
            SW_MINIMIZE = 6,
            SW_SHOW_MIN_NO_ACTIVE = 7,
            SW_SHOW_NO_ACTIVATE = 8,
            SW_RESTORE = 9,
            SW_SHOW_DEFAULT = 10,
            SW_FORCE_MINIMIZE = 11
        }

        #endregion

        #region Fields

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// This must match the installer dialog's window title exactly, or the dialog is not found.
        /// </summary>
        public static string InstallTitle = "CLIQ Local Manager";

        #endregion
    }
}
