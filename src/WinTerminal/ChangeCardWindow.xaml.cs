namespace WinTerminal
{
    using System.Collections.Generic;
    using System.Windows;
    using CustomControls;
    /// <summary>
    /// Lets to choose the most suitable card, if the list of cards contains more than one card.
    /// </summary>
    public partial class ChangeCardWindow : CustomWindow
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeCardWindow"/> class.
        /// </summary>
        public ChangeCardWindow()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Fields

        /// <summary>
        /// The card.
        /// </summary>
        private MsgServiceReference.PatientInfo card;

        #endregion

        #region Public Properties

        /// <summary>
        /// Sets CardList property. List of cards, which was gotten from RIS.
        /// </summary>
        public IEnumerable<MsgServiceReference.PatientInfo> CardList
        {
            // Write-only. Set it before ShowDialog; the list binds directly to it.
            set
            {
                this.cardList.ItemsSource = value;
            }
        }

        /// <summary>
        /// Gets card, which was selected by user.
        /// </summary>
        public MsgServiceReference.PatientInfo SelectedCard
        {
            get
            {
                // Null when the window closed with nothing selected.
                return this.card;
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Обработчик нажатия на кнопку зявершения выбора
        /// </summary>
        /// <param name="sender">
        /// Объект вызвавший событие.
        /// </param>
        /// <param name="e">
        /// Аргументы события.
        /// </param>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            // With no selection the window still closes and leaves the card unchanged.
            if (this.cardList.SelectedItem != null)
            {
                this.card = (MsgServiceReference.PatientInfo)this.cardList.SelectedItem;
            }

            this.Close();
        }

        /// <summary>
        /// Обработчик нажатия на одну из карт
        /// </summary>
        /// <param name="sender">
        /// Объект вызвавший событие.
        /// </param>
        /// <param name="e">
        /// Аргументы события.
        /// </param>
        private void Viewbox_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Wired to MouseLeftButtonUp. By then the ListBoxItem has selected the tapped card on
            // button down, so SelectedItem is that card.
            if (this.cardList.SelectedItem != null)
            {
                this.card = (MsgServiceReference.PatientInfo)this.cardList.SelectedItem;
            }

            this.Close();
        }

        /// <summary>
        /// Обработчик загрузки окна
        /// </summary>
        /// <param name="sender">
        /// Объект вызвавший событие.
        /// </param>
        /// <param name="e">
        /// Аргументы события.
        /// </param>
        private void TW_Loaded(object sender, RoutedEventArgs e)
        {
            this.Activate();
        }
        #endregion
    }
}
