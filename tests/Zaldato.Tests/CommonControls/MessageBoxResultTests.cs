using Zaldato.CommonControls.MessageBox;
using Xunit;

namespace Zaldato.Tests.CommonControls
{
    /// <summary>
    /// The message box's result for a click, which the start reads to get the phone number and the
    /// app code (the window itself needs WPF).
    /// </summary>
    public class MessageBoxResultTests
    {
        [Fact]
        public void TextFormCarriesTheEnteredTextOnOkOnly()
        {
            Assert.Equal(new[] { ZaldatoMessageBoxResultType.OK, ZaldatoMessageBoxResultType.Cancel },
                         ZaldatoMessageBoxResult.ButtonsOf(ZaldatoMessageBoxButton.Text));

            var ok = ZaldatoMessageBoxResult.Of(ZaldatoMessageBoxButton.Text, ZaldatoMessageBoxResultType.OK, "+15550100");
            Assert.Equal(ZaldatoMessageBoxResultType.Text, ok.ResultType);
            Assert.Equal("+15550100", ok.Text);

            var cancel = ZaldatoMessageBoxResult.Of(ZaldatoMessageBoxButton.Text, ZaldatoMessageBoxResultType.Cancel, "+15550100");
            Assert.Equal(ZaldatoMessageBoxResultType.Cancel, cancel.ResultType);
            Assert.Null(cancel.Text);

            // Outside the text form, OK is a plain OK.
            Assert.Same(ZaldatoMessageBoxResult.OK, ZaldatoMessageBoxResult.Of(ZaldatoMessageBoxButton.OKCancel, ZaldatoMessageBoxResultType.OK, "x"));
        }
    }
}
