/*
 * A Button whose template, found through its own default style key, holds the named parts
 * PART_Svg, PART_Text, PART_Circle and PART_Border. Every property callback, the template being
 * applied and each change of the pressed state all call Update. Update looks up each part by name
 * and sets it from the current values. A part the template lacks is skipped, so calls made before
 * the template is applied change nothing. SvgSource, SvgBrush, SvgMargin and SvgCircleBrush are
 * not read by Update, though a change to them still runs it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zaldato.CommonControls
{
    public partial class SvgButton : Button
    {
        public static readonly DependencyProperty SvgSourceProperty = DependencyProperty.Register("SvgSource", typeof(object), typeof(SvgButton),
                                       new FrameworkPropertyMetadata(default(Object), OnPropertyChanged));
        public static readonly DependencyProperty SvgBrushProperty = DependencyProperty.Register("SvgBrush", typeof(Brush), typeof(SvgButton),
                                       new FrameworkPropertyMetadata(default(Brush), OnPropertyChanged));
        /// <summary>
        /// The margin defaults to 1 on every side.
        /// </summary>
        public static readonly DependencyProperty SvgMarginProperty = DependencyProperty.Register("SvgMargin", typeof(Thickness), typeof(SvgButton),
                                       new FrameworkPropertyMetadata(new Thickness(1), OnPropertyChanged));
        public static readonly DependencyProperty SvgCircleBrushProperty = DependencyProperty.Register("SvgCircleBrush", typeof(Brush), typeof(SvgButton),
                                     new FrameworkPropertyMetadata(default(Brush), OnPropertyChanged));
        /// <summary>
        /// default(Size) is 0 by 0, so until this is set Update sizes PART_Svg to zero width and
        /// height.
        /// </summary>
        public static readonly DependencyProperty SvgSizeProperty = DependencyProperty.Register("SvgSize", typeof(Size), typeof(SvgButton),
                                   new FrameworkPropertyMetadata(default(Size), OnPropertyChanged));
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(SvgButton),
                                  new FrameworkPropertyMetadata(default(string), OnPropertyChanged));
        public static readonly DependencyProperty TextVisibilityProperty = DependencyProperty.Register("TextVisibility", typeof(bool), typeof(SvgButton),
                                  new FrameworkPropertyMetadata(false, OnPropertyChanged));
        /// <summary>
        /// At the default of 0, PART_Circle gets zero width and height.
        /// </summary>
        public static readonly DependencyProperty FillRoundDiameterProperty = DependencyProperty.Register("FillRoundDiameter", typeof(double), typeof(SvgButton),
                                   new FrameworkPropertyMetadata(0.0, OnPropertyChanged));
        public static readonly DependencyProperty PressBackgroundProperty = DependencyProperty.Register("PressBackground", typeof(Brush), typeof(SvgButton),
                                   new FrameworkPropertyMetadata(default(Brush), OnPropertyChanged));

        /// <summary>
        /// Makes WPF look up the style keyed by SvgButton, so the template with the PART_ names
        /// applies instead of the plain Button style.
        /// </summary>
        static SvgButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SvgButton), new FrameworkPropertyMetadata(typeof(SvgButton)));
        }

        public object SvgSource
        {
            get => GetValue(SvgSourceProperty);
            set => SetValue(SvgSourceProperty, value);
        }

        public Brush SvgBrush
        {
            get => (Brush)GetValue(SvgBrushProperty);
            set => SetValue(SvgBrushProperty, value);
        }

        public Thickness SvgMargin
        {
            get => (Thickness)GetValue(SvgMarginProperty);
            set => SetValue(SvgMarginProperty, value);
        }

        public Brush SvgCircleBrush
        {
            get => (Brush)GetValue(SvgCircleBrushProperty);
            set => SetValue(SvgCircleBrushProperty, value);
        }

        public Size SvgSize
        {
            get => (Size)GetValue(SvgSizeProperty);
            set => SetValue(SvgSizeProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool TextVisibility
        {
            get => (bool)GetValue(TextVisibilityProperty);
            set => SetValue(TextVisibilityProperty, value);
        }

        public double FillRoundDiameter
        {
            get => (double)GetValue(FillRoundDiameterProperty);
            set => SetValue(FillRoundDiameterProperty, value);
        }

        public Brush PressBackground
        {
            get => (Brush)GetValue(PressBackgroundProperty);
            set => SetValue(PressBackgroundProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Runs after the base call so GetTemplateChild finds the parts of the newly applied
            // template.
            Update();
        }

        protected override void OnIsPressedChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsPressedChanged(e);
            // Switches PART_Border between PressBackground and its normal background as the button
            // is pressed and released.
            Update();
        }

        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SvgButton)d).Update();
        }

        /// <summary>
        /// Applies to the template parts what a binding can't: the icon size, the text's
        /// visibility, the filled circle and the pressed background.
        /// </summary>
        private void Update()
        {
            if (GetTemplateChild("PART_Svg") is FrameworkElement svg)
            {
                // Width and height are set separately, so a Size with one zero dimension collapses
                // the icon.
                svg.Width = SvgSize.Width;
                svg.Height = SvgSize.Height;
            }
            // PART_Text shows only when TextVisibility is true and Text is non-empty; either
            // condition failing collapses it.
            if (GetTemplateChild("PART_Text") is TextBlock text)
                text.Visibility = TextVisibility && !string.IsNullOrEmpty(Text) ? Visibility.Visible : Visibility.Collapsed;
            if (GetTemplateChild("PART_Circle") is FrameworkElement circle)
                circle.Width = circle.Height = FillRoundDiameter;
            if (GetTemplateChild("PART_Border") is Border border)
            {
                // On release the local value is cleared rather than set to null, so whatever
                // background the template or style supplies applies again.
                if (IsPressed && PressBackground != null)
                    border.Background = PressBackground;
                else
                    border.ClearValue(Border.BackgroundProperty);
            }
        }
    }
}
