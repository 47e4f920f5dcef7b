/*
 * Pairs a title text box with a description text box. It lets a caller attach one validation rule
 * to both bindings, and warns when a paste would push the description past the view model's
 * character limit. The paste handler reads the DataContext as ITitleAndDescriptionViewModel to get
 * the current length, the limit and the product name used as the message box caption.
 */
using System.Windows;
using System.Windows.Controls;
using CommonManagedRes;

namespace PluginCommon.UI
{
    public sealed partial class TitleAndDescriptionControl : UserControl
    {
        public static readonly DependencyProperty ValidationRuleProperty = DependencyProperty.Register(nameof(ValidationRule), typeof(ValidationRule), typeof(TitleAndDescriptionControl), new PropertyMetadata(OnValidationRuleChanged));

        private static void OnValidationRuleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The same rule instance is added to both bindings. Setting another rule adds it
            // without removing the earlier one, and a null value adds nothing.
            if (!(d is TitleAndDescriptionControl titleAndDescription))
            {
                return;
            }

            if (!(e.NewValue is ValidationRule validationRule))
            {
                return;
            }

            titleAndDescription.TitleBinding.ValidationRules.Add(validationRule);
            titleAndDescription.DescriptionBinding.ValidationRules.Add(validationRule);
        }

        public ValidationRule ValidationRule
        {
            get => (ValidationRule)GetValue(ValidationRuleProperty);
            set => SetValue(ValidationRuleProperty, value);
        }

        public TitleAndDescriptionControl()
        {
            InitializeComponent();

            DataObject.AddPastingHandler(DescriptionTextBox, OnPaste);
        }

        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            // Non-text pastes are left alone. The true argument also accepts data that can be
            // converted to Unicode text.
            if (!e.SourceDataObject.GetDataPresent(DataFormats.UnicodeText, true))
            {
                return;
            }

            // Get the text that it is trying to paste and strip out any carriage-returns since they only count as one on save.
            string sourceData = e.SourceDataObject.GetData(DataFormats.UnicodeText).ToString().Replace("\r", "");

            var viewModel = DataContext as ITitleAndDescriptionViewModel;
            var currentTextLength = viewModel.Description?.Length ?? 0;

            // Example with a limit of 100: a 95-character description plus a pasted "ab\r\ncd",
            // stripped to 5 characters, makes exactly 100 and passes silently. With a limit of 99
            // the warning is shown, though the paste itself is not cancelled here.
            if (sourceData.Length + currentTextLength <= viewModel.MaxDescriptionChars)
            {
                return;
            }

            // BeginInvoke queues the message box so it appears after the paste handler returns.
            Dispatcher.BeginInvoke((System.Func<MessageBoxResult>)(() => MessageBox.Show(PluginResources.Common_PasteOverMaxCharactersMessage,
                    viewModel.PluginContext.GetProductDisplayName())));
        }

        public TextBox TitleTextBox => TitleTextBoxControl;

        public TextBox DescriptionTextBox => DescriptionTextBoxControl;
    }
}
