using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Zaldato.Dispatcher.CommonUserControls
{
    /// <summary>
    /// A contact's picture; with IsShowLogo it shows the app's default picture instead.
    /// </summary>
    public class ZaldatoContactIcon : ZaldatoImage
    {
        private const string LOGO = "pack://application:,,,/Zaldato.CommonAssets;component/Images/defaultProfileimo.png";

        public static readonly DependencyProperty IsShowLogoProperty =
            DependencyProperty.Register("IsShowLogo", typeof(bool), typeof(ZaldatoContactIcon), new PropertyMetadata(false, OnIsShowLogoChanged));

        public bool IsShowLogo
        {
            get { return (bool)GetValue(IsShowLogoProperty); }
            set { SetValue(IsShowLogoProperty, value); }
        }

        private static void OnIsShowLogoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var icon = (ZaldatoContactIcon)d;
            if ((bool)e.NewValue)
            {
                icon.image.Source = new BitmapImage(new Uri(LOGO));
            }
            else
            {
                icon.ReloadImage();
            }
        }
    }
}
