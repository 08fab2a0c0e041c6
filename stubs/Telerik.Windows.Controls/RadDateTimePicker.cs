// Stand-in for the Telerik date and time picker: only the members this project calls, on WPF's
// date picker. Text the picker cannot read is offered to ParseDateTimeValue handlers.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class ParseDateTimeEventArgs : EventArgs
    {
        public ParseDateTimeEventArgs(string textToParse) { TextToParse = textToParse; }

        public string TextToParse { get; }

        public DateTime? Result { get; set; }

        public bool IsParsingSuccessful { get; set; }
    }

    public class RadDateTimePicker : DatePicker
    {
        public RadDateTimePicker()
        {
            DateValidationError += (s, e) =>
            {
                var args = new ParseDateTimeEventArgs(e.Text);
                ParseDateTimeValue?.Invoke(this, args);
                if (args.IsParsingSuccessful)
                    SelectedDate = args.Result;
            };
        }

        public event EventHandler<ParseDateTimeEventArgs> ParseDateTimeValue;
    }
}
