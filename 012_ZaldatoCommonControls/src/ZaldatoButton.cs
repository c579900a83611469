/*
 * Extends the WPF Button with an optional icon, its size and side, an icon-to-text gap and a
 * corner radius, all stored as dependency properties. IconPosition and IconTextSpacing share one
 * change callback that recomputes the read-only IconMargin, so IconMargin follows the latest pair
 * of values. Icon, IconSize and CornerRadius only store what is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Zaldato.CommonControls
{
    /// <summary>
    /// Chooses which side of the icon receives the spacing in IconMargin; Leading is the default of
    /// IconPosition.
    /// </summary>
    public enum ZaldatoButtonIconPosition
    {
        Leading,
        Trailing
    }

    public class ZaldatoButton : Button
    {
        #region 依赖属性

        /// <summary>
        /// Its default, 8 on the right, equals what the callback computes for the defaults Leading
        /// and 8.0. The callback does not run for default values, so the two must be kept in step
        /// if either default changes.
        /// </summary>
        private static readonly DependencyPropertyKey IconMarginPropertyKey =
            DependencyProperty.RegisterReadOnly(
                "IconMargin",
                typeof(Thickness),
                typeof(ZaldatoButton),
                new FrameworkPropertyMetadata(new Thickness(0, 0, 8, 0)));
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register(
                nameof(Icon),
                typeof(Uri),
                typeof(ZaldatoButton),
                new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty IconPositionProperty =
            DependencyProperty.Register(
                nameof(IconPosition),
                typeof(ZaldatoButtonIconPosition),
                typeof(ZaldatoButton),
                new FrameworkPropertyMetadata(ZaldatoButtonIconPosition.Leading, OnIconLayoutChanged));

        public static readonly DependencyProperty IconSizeProperty =
            DependencyProperty.Register(
                nameof(IconSize),
                typeof(double),
                typeof(ZaldatoButton),
                new FrameworkPropertyMetadata(20.0));

        public static readonly DependencyProperty IconTextSpacingProperty =
            DependencyProperty.Register(
                nameof(IconTextSpacing),
                typeof(double),
                typeof(ZaldatoButton),
                new FrameworkPropertyMetadata(8.0, OnIconLayoutChanged));
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register(
                nameof(CornerRadius),
                typeof(CornerRadius),
                typeof(ZaldatoButton),
                new FrameworkPropertyMetadata(new CornerRadius(24)));
    /// <summary>
    /// Must stay below IconMarginPropertyKey: static fields initialize in textual order, and
    /// reading the key before it is assigned would throw.
    /// </summary>
    public static readonly DependencyProperty IconMarginProperty =
            IconMarginPropertyKey.DependencyProperty;

        /// <summary>
        /// Needed for the theme style keyed by ZaldatoButton to apply. Derived types inherit this
        /// key unless they override it.
        /// </summary>
        static ZaldatoButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ZaldatoButton),
                new FrameworkPropertyMetadata(typeof(ZaldatoButton)));
        }
        /// <summary>
        /// Reads both the current position and spacing rather than e.NewValue, so it gives the same
        /// result whichever of the two changed and in whatever order they are set. Example:
        /// IconPosition = Trailing with IconTextSpacing = 12 gives Thickness(12, 0, 0, 0).
        /// </summary>
        private static void OnIconLayoutChanged(
DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var btn = (ZaldatoButton)d;
            var spacing = btn.IconTextSpacing;

            btn.SetValue(IconMarginPropertyKey,
                btn.IconPosition == ZaldatoButtonIconPosition.Leading
                    ? new Thickness(0, 0, spacing, 0)   // Icon 在前 → 文字在右边
                    : new Thickness(spacing, 0, 0, 0)); // Icon 在后 → 文字在左边
        }

        /// <summary>
        /// Null by default; its property has no callback, so setting it leaves IconMargin
        /// unchanged.
        /// </summary>
        public Uri Icon
        {
            get { return (Uri)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public ZaldatoButtonIconPosition IconPosition
        {
            get => (ZaldatoButtonIconPosition)GetValue(IconPositionProperty);
            set => SetValue(IconPositionProperty, value);
        }

        public double IconSize
        {
            get => (double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
        }

        public double IconTextSpacing
        {
            get => (double)GetValue(IconTextSpacingProperty);
            set => SetValue(IconTextSpacingProperty, value);
        }
        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
        /// <summary>
        /// Only this class holds IconMarginPropertyKey, so outside code can read IconMargin but not
        /// set it.
        /// </summary>
        public Thickness IconMargin => (Thickness)GetValue(IconMarginProperty);

        #endregion
    }
}
