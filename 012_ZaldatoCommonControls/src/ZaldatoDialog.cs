/*
 * Defines a content control for a dialog whose title, body text, icon, illustration and media
 * strings, custom content, action list, action layout and body height limit are all dependency
 * properties with no change callbacks, so each setter only stores its value. How these values are
 * drawn is left to the theme style picked through the default style key set in the static
 * constructor. The instance constructor gives every dialog its own empty ObservableCollection of
 * ZaldatoDialogAction, which callers fill or replace.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Zaldato.CommonControls
{
    /// <summary>
    /// Specifies how details are displayed in an ZaldatoDialog.
    /// </summary>
    public enum ZaldatoDialogType
    {
        /// <summary>
        /// Normal details presented without extra treatment.
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Details presented alongside an icon.
        /// </summary>
        Icon = 1,

        /// <summary>
        /// Details presented with an illustration.
        /// </summary>
        Illustration = 2,

        /// <summary>
        /// Details presented as media (e.g. image or banner).
        /// </summary>
        Media = 3
    }
    /// <summary>
    /// CustomContent is a property of its own, apart from the Content inherited from
    /// ContentControl, and both can be set at once.
    /// </summary>
    public class ZaldatoDialog : ContentControl
    {
        #region DependencyProperties

        /// <summary>
        /// Normal by default; changing it runs no callback, so it neither clears nor checks Icon,
        /// Illustration or Media.
        /// </summary>
        public static readonly DependencyProperty DialogTypeProperty =
            DependencyProperty.Register
            (nameof(DialogType),
             typeof(ZaldatoDialogType),
             typeof(ZaldatoDialog),
             new FrameworkPropertyMetadata(ZaldatoDialogType.Normal));

        /// <summary>
        /// Title and Body default to null and are plain strings, with no trimming or length limit
        /// applied here.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(ZaldatoDialog), new PropertyMetadata(null));

        public static readonly DependencyProperty BodyProperty =
            DependencyProperty.Register(nameof(Body), typeof(string), typeof(ZaldatoDialog), new PropertyMetadata(null));

        /// <summary>
        /// Icon, Illustration and Media are strings, unlike ZaldatoButton.Icon, which is a Uri.
        /// All three are null by default.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register(nameof(Icon), typeof(string), typeof(ZaldatoDialog), new PropertyMetadata(null));

        public static readonly DependencyProperty IllustrationProperty =
            DependencyProperty.Register(nameof(Illustration), typeof(string), typeof(ZaldatoDialog), new PropertyMetadata(null));

        public static readonly DependencyProperty MediaProperty =
            DependencyProperty.Register(nameof(Media), typeof(string), typeof(ZaldatoDialog), new PropertyMetadata(null));

        public static readonly DependencyProperty CustomContentProperty =
            DependencyProperty.Register(nameof(CustomContent), typeof(object), typeof(ZaldatoDialog), new PropertyMetadata(null));

        /// <summary>
        /// ShowCustomArea, OnlyBody and CustomContent are independent: nothing here keeps the two
        /// flags in step with each other or with whether CustomContent is null.
        /// </summary>
        public static readonly DependencyProperty ShowCustomAreaProperty =
            DependencyProperty.Register(nameof(ShowCustomArea), typeof(bool), typeof(ZaldatoDialog), new PropertyMetadata(false));

        public static readonly DependencyProperty OnlyBodyProperty =
            DependencyProperty.Register(nameof(OnlyBody), typeof(bool), typeof(ZaldatoDialog), new PropertyMetadata(false));

        /// <summary>
        /// Typed as IEnumerable, so any sequence can replace the default ObservableCollection, and
        /// its items need not be ZaldatoDialogAction.
        /// </summary>
        public static readonly DependencyProperty ActionsProperty =
            DependencyProperty.Register(nameof(Actions), typeof(System.Collections.IEnumerable), typeof(ZaldatoDialog), new PropertyMetadata(null));

        /// <summary>
        /// Horizontal by default; it stores the direction only and does not reorder Actions.
        /// </summary>
        public static readonly DependencyProperty ActionDirectionProperty =
            DependencyProperty.Register(nameof(ActionDirection), typeof(ZaldatoDialogActionDirection), typeof(ZaldatoDialog), new PropertyMetadata(ZaldatoDialogActionDirection.Horizontal));

        /// <summary>
        /// Defaults to 360; with no validation callback registered, any double, including 0,
        /// negative values or NaN, is stored as given.
        /// </summary>
        public static readonly DependencyProperty MaxBodyHeightProperty =
            DependencyProperty.Register(
                nameof(MaxBodyHeight),
                typeof(double),
                typeof(ZaldatoDialog),
                new PropertyMetadata(360d));

        #endregion
        /// <summary>
        /// The default in the metadata of ActionsProperty is null; creating the collection here
        /// gives each instance its own list instead of one shared through metadata.
        /// </summary>
        public ZaldatoDialog()
        {
            // This is a local value, so it outranks a value a style setter supplies for Actions; a
            // binding or a direct assignment replaces it.
            Actions = new System.Collections.ObjectModel.ObservableCollection<ZaldatoDialogAction>();
        }
         
        static ZaldatoDialog()
        {
            // Needed for the theme style keyed by ZaldatoDialog to apply.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ZaldatoDialog),
                new FrameworkPropertyMetadata(typeof(ZaldatoDialog)));
        }

        #region 属性

        public ZaldatoDialogType DialogType
        {
            get => (ZaldatoDialogType)GetValue(DialogTypeProperty);
            set => SetValue(DialogTypeProperty, value);
        }
        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string Body
        {
            get => (string)GetValue(BodyProperty);
            set => SetValue(BodyProperty, value);
        }

        public string Icon
        {
            get => (string)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public string Illustration
        {
            get => (string)GetValue(IllustrationProperty);
            set => SetValue(IllustrationProperty, value);
        }

        public string Media
        {
            get => (string)GetValue(MediaProperty);
            set => SetValue(MediaProperty, value);
        }

        /// <summary>
        /// Typed as object, so any value or element can be assigned; null by default.
        /// </summary>
        public object CustomContent
        {
            get => GetValue(CustomContentProperty);
            set => SetValue(CustomContentProperty, value);
        }

        public bool ShowCustomArea
        {
            get => (bool)GetValue(ShowCustomAreaProperty);
            set => SetValue(ShowCustomAreaProperty, value);
        }

        public bool OnlyBody
        {
            get => (bool)GetValue(OnlyBodyProperty);
            set => SetValue(OnlyBodyProperty, value);
        }

        /// <summary>
        /// Returns whatever sequence was last assigned, including null if a caller sets it so; the
        /// getter does not recreate the default collection.
        /// </summary>
        public System.Collections.IEnumerable Actions
        {
            get => (System.Collections.IEnumerable)GetValue(ActionsProperty);
            set => SetValue(ActionsProperty, value);
        }

        public ZaldatoDialogActionDirection ActionDirection
        {
            get => (ZaldatoDialogActionDirection)GetValue(ActionDirectionProperty);
            set => SetValue(ActionDirectionProperty, value);
        }
        public double MaxBodyHeight
        {
            get => (double)GetValue(MaxBodyHeightProperty);
            set => SetValue(MaxBodyHeightProperty, value);
        }

        #endregion

    }
}
