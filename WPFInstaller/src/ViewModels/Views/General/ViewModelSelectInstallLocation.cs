/*
 * Backs a view for choosing an install folder. DeferredConstructor wires the commands and seeds
 * SelectedPath with a default folder under Program Files. A folder browser can replace that path.
 * Accepting stores a SelectedPathResultParameter with the current path and closes the view, while
 * plain closing adds no parameter.
 */
using System.Windows.Forms;
using System;
using WPFInstaller.Managers.Views.Commands.CommandsParameters;
using WPFInstaller.Parameters;
using WPFInstaller.Utils.Commands;
using WPFInstaller.ViewModels.Bases;

namespace WPFInstaller.ViewModels.Views.General
{
    public class ViewModelSelectInstallLocation: ViewModelBase
    {
        public System.Windows.Input.ICommand SelectLocationCommand { get; set; }

        public System.Windows.Input.ICommand AcceptLocationCommand { get; set; }

        public ViewModelSelectInstallLocation() { }

        public override void DeferredConstructor()
        {
            SelectLocationCommand = new RelayCommand((p) => { SelectLocationCommand_Exectue(p); });
            AcceptLocationCommand = new RelayCommand((p) => { AcceptLocationCommand_Execute(p); });
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseViewCommand = new RelayCommand((p) => { CloseView_Execute(p); });

            _establishViewAsCloseable();
        }

        private void SelectLocationCommand_Exectue(object args)
        {
            using (FolderBrowserDialog fbd = new FolderBrowserDialog())
            {
                // The browser opens at the current path, so it starts at the default or at the
                // last folder the user picked.
                fbd.SelectedPath = SelectedPath;

                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    // A backslash is appended so a browsed path has the same form as the default.
                    // For example, choosing C:\Apps stores C:\Apps\.
                    SelectedPath = fbd.SelectedPath + "\\";
                }
            }
        }

        private void CloseView_Execute(object args)
        {
            ViewManager.CloseView(ViewID);
        }

        private void AcceptLocationCommand_Execute(object args)
        {
            // The current SelectedPath is stored as it stands, whether it is the default or a
            // browsed folder.
            ParameterManager.AddParameter(new SelectedPathResultParameter(SelectedPath));
            ViewManager.CloseView(ViewID);
        }

        private void _establishViewAsCloseable()
        {
            CloseVisible = true;
            // Set through the property so Changed fires and a bound field shows the default. The
            // result is the Program Files folder plus a fixed subfolder and a trailing backslash.
            SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\Calteno\\";
        }

        public string SelectedPath
        {
            get
            {
                return _selectedPath;
            }
            set
            {
                _selectedPath = value;
                // CallerMemberName fills in "SelectedPath" as the changed property's name.
                Changed();
            }
        }

        private string _selectedPath;
    }
}
