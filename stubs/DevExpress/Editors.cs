// Stand-in for DevExpress WPF editors (not served): each editor is the WPF control it names, edits its value
// and raises EditValueChanged.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class EditValueChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

    public class TextEdit : TextBox
    {
        public TextEdit()
        {
            TextChanged += (s, e) => { if (EditValueChanged != null) EditValueChanged(this, new EditValueChangedEventArgs()); };
        }

        public event EditValueChangedEventHandler EditValueChanged;

        public object EditValue
        {
            get { return Text; }
            set { Text = Convert.ToString(value); }
        }
    }

    /// <summary>
    /// A drop-down list that takes typed text unless IsTextEditable is false: EditValue is the ValueMember of the
    /// chosen row (or the chosen item's text, or the typed text). EditValueChanged is raised when it changes.
    /// </summary>
    public class ComboBoxEdit : ComboBox
    {
        private object editValue;

        public ComboBoxEdit()
        {
            IsEditable = true;
            SelectionChanged += (s, e) => OnEdited();
        }

        public event EditValueChangedEventHandler EditValueChanged;

        /// <summary>Typed text, and text set by the code, as it changes.</summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == TextProperty) OnEdited();
        }

        private void OnEdited()
        {
            object value = EditValue;
            if (Equals(value, editValue)) return;
            editValue = value;
            if (EditValueChanged != null) EditValueChanged(this, new EditValueChangedEventArgs());
        }

        public bool IsTextEditable
        {
            get { return IsEditable; }
            set { IsEditable = value; }
        }

        public string DisplayMember
        {
            get { return DisplayMemberPath; }
            set { DisplayMemberPath = value; }
        }

        public string ValueMember
        {
            get { return SelectedValuePath; }
            set { SelectedValuePath = value; }
        }

        public object EditValue
        {
            get
            {
                if (!string.IsNullOrEmpty(SelectedValuePath)) return SelectedValue;
                ComboBoxItem item = SelectedItem as ComboBoxItem;
                if (SelectedItem == null && IsEditable && Text != "") return Text;
                return item != null ? item.Content : SelectedItem;
            }
            set
            {
                Select(value);
                OnEdited();
            }
        }

        private void Select(object value)
        {
            if (!string.IsNullOrEmpty(SelectedValuePath))
            {
                SelectedValue = value;
                return;
            }
            foreach (object item in Items)
            {
                ComboBoxItem boxItem = item as ComboBoxItem;
                if (Equals(boxItem != null ? boxItem.Content : item, value))
                {
                    SelectedItem = item;
                    return;
                }
            }
            SelectedItem = null;
        }
    }

    public class ComboBoxEditItem : ComboBoxItem
    {
    }

    /// <summary>A date box; DateTime is DateTime.MinValue while no date is chosen.</summary>
    public class DateEdit : DatePicker
    {
        public DateEdit()
        {
            SelectedDateChanged += (s, e) => { if (EditValueChanged != null) EditValueChanged(this, new EditValueChangedEventArgs()); };
        }

        public event EditValueChangedEventHandler EditValueChanged;

        public DateTime DateTime
        {
            get { return SelectedDate ?? DateTime.MinValue; }
            set { SelectedDate = value == DateTime.MinValue ? (DateTime?)null : value; }
        }
    }

    public class CheckEdit : CheckBox
    {
    }
}

namespace DevExpress.Xpf.Editors.Settings
{
    /// <summary>How a column or bar item edits its value.</summary>
    public abstract class BaseEditSettings : FrameworkContentElement
    {
    }

    public class TextEditSettings : BaseEditSettings
    {
    }

    /// <summary>A list of rows; the column shows DisplayMember of the row whose ValueMember is the cell's value.</summary>
    public class ComboBoxEditSettings : BaseEditSettings
    {
        public IEnumerable ItemsSource { get; set; }
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
    }
}
