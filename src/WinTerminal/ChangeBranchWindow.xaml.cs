namespace WinTerminal
{
    using System.Windows;
    using System.Windows.Controls;
    using CustomControls;

    /// <summary>
    /// Изменяет ЛПУ и филиал
    /// </summary>
    public partial class ChangeBranchWindow : CustomWindow
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeBranchWindow"/> class.
        /// </summary>
        /// <param name="regLpulist">
        /// List of allowed LPU for registration
        /// </param>
        /// <param name="acLpulist">
        /// List of allowed LPU for appointment
        /// </param>
        public ChangeBranchWindow(MsgServiceReference.PatientLpuInfo[] regLpulist, MsgServiceReference.PatientLpuInfo[] acLpulist)
        {
            // Both arrays must be non-null, or foreach throws. Registration clinics are listed
            // first, then appointment clinics. A clinic present in both appears twice.
            InitializeComponent();

            // Stays null until a branch is tapped. The caller reads it after the dialog closes.
            this.branch = null;


            foreach (MsgServiceReference.PatientLpuInfo reglpu in regLpulist) { LPUs.Items.Add(reglpu);}
            foreach (MsgServiceReference.PatientLpuInfo aclpu in acLpulist) { LPUs.Items.Add(aclpu); }
        }

        #endregion

        #region Fields

        /// <summary>
        /// The branch.
        /// </summary>
        private MsgServiceReference.BranchInfo branch;

        /// <summary>
        /// The lpu.
        /// </summary>
        private MsgServiceReference.PatientLpuInfo lpu;
        /// <summary>
        /// The currently expanded branch list. Only one clinic is open at a time.
        /// </summary>
        private ItemsControl expandedBranches;
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the selected branch.
        /// </summary>
        public MsgServiceReference.BranchInfo SelectedBranch
        {
            get
            {
                // Null if the window closed before any branch was tapped.
                return this.branch;
            }
        }

        /// <summary>
        /// Gets the selected LPU.
        /// </summary>
        public MsgServiceReference.PatientLpuInfo SelectedLpu
        {
            get
            {
                // Set when a clinic is expanded and cleared when it is collapsed. It therefore
                // matches the clinic of a tapped branch.
                return this.lpu;
            }
        }

        /// <summary>
        /// Sets Title of the window 
        /// </summary>
        public string Message
        {
            // Write-only. The text goes to the window title.
            set
            {
                this.Title = value;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Обработчик загрузки окна
        /// </summary>
        /// <param name="sender">
        /// Объект вызвавший событие
        /// </param>
        /// <param name="e">
        /// Аргументы события
        /// </param>
        private void CBW_Loaded(object sender, RoutedEventArgs e)
        {
            this.Activate();
        }

        #endregion

        private void SelectLpu_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.branch = (MsgServiceReference.BranchInfo)((StackPanel)sender).DataContext;
            // Closes right after the tap. The caller takes SelectedBranch and SelectedLpu from the
            // closed window.
            this.Close();
        }

        private void ExpandBranch_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The expandable branch list must stay the last child of the item's Grid.
            if (((Grid)((StackPanel)sender).Parent).Children[((Grid)((StackPanel)sender).Parent).Children.Count - 1].Visibility == Visibility.Collapsed)
            {
                if (expandedBranches != null) { expandedBranches.Visibility = Visibility.Collapsed; }
                expandedBranches = (ItemsControl)((Grid)((StackPanel)sender).Parent).Children[((Grid)((StackPanel)sender).Parent).Children.Count - 1];
                expandedBranches.Visibility = Visibility.Visible;
                // The header shares the Grid item's DataContext, the PatientLpuInfo.
                this.lpu = (MsgServiceReference.PatientLpuInfo)((StackPanel)sender).DataContext;
            }
            else
            {
                ((Grid)((StackPanel)sender).Parent).Children[((Grid)((StackPanel)sender).Parent).Children.Count - 1].
                    Visibility = Visibility.Collapsed;
                expandedBranches = null;
                this.lpu = null;
            }
        }
    }
}
