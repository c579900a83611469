/*
 * An unread-count badge Control drawn by its own default style. Property changes and the template
 * being applied both call Update, which sets the corner radius of PART_Border and the text of
 * PART_Text. A part the template lacks is skipped.
 */
using Zaldato.CommonHelper;
using System.Windows;
using System.Windows.Controls;

namespace Zaldato.CommonControls
{
    public partial class UnreadTip : Control
    {
        /// <summary>
        /// Defaults to 99, matching the default Tip of "99+".
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(int), typeof(UnreadTip),
                                     new FrameworkPropertyMetadata(99, OnPropertyChanged));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int), typeof(UnreadTip),
                                   new FrameworkPropertyMetadata(default(int), OnPropertyChanged));
        public static readonly DependencyProperty TipProperty = DependencyProperty.Register("Tip", typeof(string), typeof(UnreadTip),
                                   new FrameworkPropertyMetadata("99+", OnPropertyChanged));
        public static readonly DependencyProperty MyCornerRadiusProperty = DependencyProperty.Register("MyCornerRadius", typeof(double), typeof(UnreadTip),
                                 new FrameworkPropertyMetadata(default(double), OnPropertyChanged));

        /// <summary>
        /// Points the default style lookup at UnreadTip, so the template with the PART_ names
        /// applies.
        /// </summary>
        static UnreadTip()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UnreadTip), new FrameworkPropertyMetadata(typeof(UnreadTip)));
        }

        public int MaxValue
        {
            get => (int)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        public int Value
        {
            get => (int)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public string Tip
        {
            get => (string)GetValue(TipProperty);
            set => SetValue(TipProperty, value);
        }

        public double MyCornerRadius
        {
            get => (double)GetValue(MyCornerRadiusProperty);
            set => SetValue(MyCornerRadiusProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Update();
        }

        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UnreadTip)d).Update();
        }

        /// <summary>
        /// Shows the count, or Tip once the count passes MaxValue, in a border rounded by MyCornerRadius.
        /// </summary>
        private void Update()
        {
            if (GetTemplateChild("PART_Border") is Border border)
                border.CornerRadius = new CornerRadius(MyCornerRadius);
            // Example: with the default MaxValue of 99, Value 100 shows "99+" and Value 99 shows
            // "99". Zero and negative counts are shown as numbers.
            if (GetTemplateChild("PART_Text") is TextBlock text)
                text.Text = Value > MaxValue ? Tip : Value.ToString();
        }
    }
}
