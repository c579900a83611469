/*
 * Shows a string as a TextBlock's inlines, replacing each match of EmojiHelper.Instance.MatchOne
 * with an image wrapped in an EmojiInline and keeping the rest as Runs. Setting Text rebuilds the
 * inlines on the dispatcher at Render priority; when ShowTextImmediately is set, it first rebuilds
 * synchronously without trimming. With an ellipsis TextTrimming, the build forces a layout pass
 * after adding emoji images. Once ControlHelper reports that an image does not fit in the control,
 * it cuts the inlines and appends "...".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xaml;
using System.Windows.Media.TextFormatting;
using System.Text.RegularExpressions;
using Zaldato.CommonHelper;
using Zaldato.Dispatcher.Helpers;


namespace Zaldato.Dispatcher.Controls
{
    public class SimpleTextBlockWithEmoji : TextBlock
    {
        /// <summary>
        /// Defaults to 18 and sets both the width and height of each emoji image; it has no change
        /// callback, so it takes effect on the next rebuild.
        /// </summary>
        public static readonly DependencyProperty EmojiSizeProperty =
           DependencyProperty.Register("EmojiSize", typeof(double), typeof(SimpleTextBlockWithEmoji), new PropertyMetadata((double)18));

        /// <summary>
        /// True only for the two ellipsis trimming modes; this gates all measuring and cutting in
        /// AddTextRun.
        /// </summary>
        public bool IsEllipsis { get => this.TextTrimming == TextTrimming.CharacterEllipsis || this.TextTrimming == TextTrimming.WordEllipsis; }


        /// <summary>
        /// emoji标记的大小
        /// </summary>
        public double EmojiSize
        {
            get { return (double)GetValue(EmojiSizeProperty); }
            set { SetValue(EmojiSizeProperty, value); }
        }

        /// <summary>
        /// When true, a text change also builds the inlines at once without ellipsis handling,
        /// ahead of the deferred build.
        /// </summary>
        public static readonly DependencyProperty ShowTextImmediatelyProperty =
           DependencyProperty.Register("ShowTextImmediately", typeof(bool), typeof(SimpleTextBlockWithEmoji), new PropertyMetadata(false));

        public bool ShowTextImmediately
        {
            get { return (bool)GetValue(ShowTextImmediatelyProperty); }
            set { SetValue(ShowTextImmediatelyProperty, value); }
        }

        #region 依赖属性

        /*
 * 依赖属性在注册的时候,指明了属性变化的回调函数，
 * 如上便是指明TextProperty变化的时候调用的回调函数：TextPropertyChanged
 */
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(SimpleTextBlockWithEmoji), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(TextPropertyChanged)));

        /*
          * 封装方便其他实例可以调用
          */
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        #endregion

        #region 回调

        /*
         * 回调函数
         */
        private static void TextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tb = d as SimpleTextBlockWithEmoji;
            if (tb != null)
            {
                if (tb.ShowTextImmediately)
                    tb.AddTextRun(false);
                // This deferred build always runs with ellipsis handling, so with
                // ShowTextImmediately the inlines are built twice.
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    tb.AddTextRun();
                }, System.Windows.Threading.DispatcherPriority.Render);
            }
        }

        #endregion

        /// <summary>
        /// Each tab becomes a run of spaces and line breaks are dropped, so "a\r\nb" becomes "ab";
        /// null stays null.
        /// </summary>
        private static string NormalizeText(string text)
        {
            return text?.Replace("\t", "      ")
                .Replace("\r\n", "")
                .Replace("\n", "");
        }

        private void AddTextRun(bool applyEllipsis = true)
        {
            // Each call rebuilds from scratch; null or empty text leaves the block empty.
            Inlines.Clear();
            var txt = NormalizeText(Text);
            if (string.IsNullOrEmpty(txt)) return;

            if(EmojiHelper.Instance.MatchOne != null)
            { 
                // curIndex is the end of the last consumed match. For "ab" followed by a
                // 3-character match and "c", the build adds Run "ab", then the emoji, and sets
                // curIndex to 5. Because 5 is not 6, it then adds Run "c".
                int curIndex = 0;
                Image lastImg = null; EmojiInline lastEmojiElm = null;
                foreach (Match item in EmojiHelper.Instance.MatchOne.Matches(txt))
                {
                    if (item.Index != curIndex)
                    {
                        var run = new Run(txt.Substring(curIndex, item.Index - curIndex));
                        Inlines.Add(run);
                    }

                    var emoji = txt.Substring(item.Index, item.Length);
                    var src = EmojiHelper.Instance.GetEmojiSource(emoji);
                    // A match with no image source is kept as plain text.
                    if (src == null)
                    {
                        var run = new Run(emoji);
                        Inlines.Add(run);
                    }
                    else
                    {

                        var emojiImg = new Image { Source = src, Width = EmojiSize, Height = EmojiSize, Margin = new Thickness(0.5, 0, 0.5, 0) };
                        lastImg = emojiImg;
                        var emojiContainer = new Grid() { Margin = new Thickness(0, 0, -0.5, 0) };
                        var warpElm = new EmojiInline(emojiContainer, emoji);
                        lastEmojiElm = warpElm;
                        warpElm.ChildAdd(emojiImg);

                        Inlines.Add(warpElm);

                        if (applyEllipsis && IsEllipsis)
                        {
                            // Forces a layout pass so the new image has a position to compare with
                            // the control.
                            this.UpdateLayout();
                            if (!ControlHelper.ChildIsFullInParent(emojiImg, this))
                            {

                                // The emoji that did not fit is dropped. A trailing Run whose
                                // width from CalcTextWidth is 10 or less is dropped, then an
                                // EmojiInline if one is now last. Then "..." is appended and the
                                // method returns, so later matches are skipped.
                                Inlines.Remove(warpElm);

                                if (Inlines.Count > 0)
                                {
                                    var run = Inlines.Last() as Run;
                                    if (run != null)
                                    {
                                        if (ControlHelper.CalcTextWidth(this, run.Text) <= 10)
                                        {
                                            Inlines.Remove(run);
                                        }
                                    }
                                }

                                if (Inlines.Count > 0)
                                {
                                    var warp = Inlines.Last() as EmojiInline;
                                    if (warp != null)
                                    {
                                        Inlines.Remove(warp);
                                    }
                                }

                                var end = new Run() { Text = "..." };
                                Inlines.Add(end);
                                return;
                            }
                        }
                    }

                    // Advances past the match in both the image and plain-text cases.
                    curIndex = item.Index + item.Length;

                }
                // Adds the text after the last match, or the whole string when nothing matched.
                if (curIndex != txt.Length)
                {
                    var run = new Run(txt.Substring(curIndex));
                    Inlines.Add(run);
                }


                // Runs only if at least one image was added. When the last image fails
                // ChildIsFullInParentV2, its EmojiInline and every inline after it are replaced by
                // "...".
                if (applyEllipsis && IsEllipsis && lastImg != null)
                {
                    this.UpdateLayout();
                    var warp = lastEmojiElm;
                    if (warp != null)
                        if (!ControlHelper.ChildIsFullInParentV2(lastImg, this))
                        {
                            List<Inline> removeItems = new List<Inline>();
                            bool needRemove = false;
                            foreach (var item in Inlines)
                            {
                                // needRemove is tested before it is set, so the matching
                                // EmojiInline is added once, by the branch below.
                                if (needRemove)
                                    removeItems.Add(item);

                                var warp2 = item as EmojiInline;
                                if (warp2 != null)
                                {
                                    if (warp2 == warp)
                                    {
                                        needRemove = true;
                                        removeItems.Add(item);
                                    }
                                }
                            }
                            if (removeItems.Count > 0)
                            {
                                removeItems.ForEach(x => Inlines.Remove(x));

                                var end = new Run() { Text = "..." };
                                Inlines.Add(end);
                            }
                        }
                }

            }
            else
            {
                // Without a MatchOne pattern, the normalized text becomes one Run with no emoji or
                // ellipsis handling.
                var run = new Run(txt);
                Inlines.Add(run);
            }
        }



    }
}
