using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zaldato.CommonControls
{
    public partial class SvgViewboxEx : SharpVectors.Converters.SvgViewbox
    {
        /// <summary>
        /// Source is typed object so it can take any source form. Both properties share
        /// OnPropertyChanged, so the image and the brush update through one path.
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(object), typeof(SvgViewboxEx),
                                       new FrameworkPropertyMetadata(default(Object), OnPropertyChanged));
        public static readonly DependencyProperty BrushProperty = DependencyProperty.Register("Brush", typeof(Brush), typeof(SvgViewboxEx),
                                      new FrameworkPropertyMetadata(default(Brush), OnPropertyChanged));
    }
}
